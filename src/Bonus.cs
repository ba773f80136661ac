/*
 * A pickup that grants its reward once. AddBonus pays gold of the stored value, adds a health
 * potion, or for PrizeType.NONE adds a bonus counted under bonusName, and shows event text. It
 * then marks itself collected, empties the linked chest, plays the add effect at its position and
 * destroys its GameObject.
 */
using UnityEngine;

public class Bonus : MonoBehaviour {
	[HideInInspector]
	public Chest chest;
	[Header("Bonus name:")]
	public string bonusName;
	[Header("Type:")]
	public PrizeType prizeType;

	int value = 1;

	bool isCollected;

	public void SetValue(int val)
	{
		// Zero or negative values become 1, so a gold pickup always pays at least one ingot.
		value = val >= 1 ? val : 1;
	}

	public void AddBonus()
    {
		// Destroy takes effect only at the end of the frame, so this guard stops a second grant if
		// AddBonus is called again first.
		if (isCollected)
			return;
		
		switch (prizeType)
		{
			case PrizeType.GOLD:
				if (MoneyController.Instance)
				{
					if (SoundManager.Instance)
						SoundManager.Instance.PlayOneShotSound(SoundType.MONEY);
					MoneyController.Instance.AddMoney(value);
					if (GameIntreface.Instance)
						GameIntreface.Instance.SetEventText("+" + value + " ingots", 2f);
				}
				break;
			case PrizeType.HEALTH_POTION:
				if(BonusCounter.Instance)
				{
					BonusCounter.Instance.AddBonus(PrizeType.HEALTH_POTION);
					if (GameIntreface.Instance)
						GameIntreface.Instance.SetEventText("+1 HEALTH POTION", 2f);
				}
				break;
			case PrizeType.NONE:
				// An empty bonusName grants nothing, but the pickup is still marked collected and
				// destroyed below.
				if(bonusName.Length > 0 && BonusCounter.Instance)
				{
					BonusCounter.Instance.AddBonus(bonusName);
					if (GameIntreface.Instance)
						GameIntreface.Instance.SetEventText("+1 " + bonusName, 2f);
				}
				break;
		}
		isCollected = true;

		if (chest != null)
			chest.TakeFromChest();

		// NONE prizes borrow the health potion effect.
		if (BonusCounter.Instance)
		BonusCounter.Instance.UseAddBonusEffect(prizeType != PrizeType.NONE ? prizeType : PrizeType.HEALTH_POTION, transform.position);
		

        Destroy(gameObject);
    }
}
