using System.Collections.Generic;
using UnityEngine;

public static class Extensions
{
    // Случайный элемент списка или массива.
    public static T RandomItem<T>(this IList<T> items)
    {
        return items[Random.Range(0, items.Count)];
    }

    // Ставит transform туда, где source: позицию и поворот, кроме оставленных.
    public static void Set(this Transform transform, Transform source, bool keepPosition, bool keepRotation)
    {
        if (!keepPosition)
            transform.position = source.position;
        if (!keepRotation)
            transform.rotation = source.rotation;
    }
}
