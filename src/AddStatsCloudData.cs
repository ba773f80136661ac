/*
 * Serializable settings record; its field initializers give the values kept when nothing replaces
 * them.
 */
using UnityEngine;


[System.Serializable]
public class AddStatsCloudData {
    public int max_numbers = 7;
    public float min_distance = 20.0f;

    public int health_potion_price = 1;
}
