/*
 * Serializable stat records for ordinary enemies and bosses; a boss carries three separate damage
 * values instead of one.
 */
using UnityEngine;

[System.Serializable]
public class MobCloudData {
    public int level;

    public float health;

    public float damage;
}

[System.Serializable]
public class BossCloudData {

    public int level;
    public float health;

    public float damage1;
    public float damage2;
    public float damage3;
}
