/*
 * A fresh save shows 300 gold and 2 potions. A save.json holding only MONEY loads that gold, while
 * the potions still default to 2.
 */
using System.IO;
using UnityEngine;
using Xunit;

public class StartTests : SceneTest
{
    [Fact]
    public void StartShowsTheDefaultSaveOrTheSavedFile()
    {
        Assert.Contains("Gold: 300", commands.Show());
        Run("tap FirstScreen/Play");
        Assert.Equal("2", Text("Game/Potions"));

        File.WriteAllText(Path.Combine(Application.persistentDataPath, "save.json"), "{\"MONEY\": 1234}");
        Start();
        Assert.Contains("Gold: 1234", commands.Show());
        Assert.Equal(2, Save.Consumables[0].amount);
    }
}
