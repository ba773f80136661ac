using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.Events;

// Квестовое меню.
public class QuestController : MonoBehaviour
{
    // Настройки
    [Header("Parameters:")]
    public int maxN = 10;       // Максимальный количество убийст для получения награды.
    public int startN = 5;      // Начальный колличество убийств для получения награды.

    // Список квестов

    // Имя задания ==> Квест
    private Dictionary<string, Quests> QuestsList = new Dictionary<string, Quests>(); // Последовательность не важно.

    [Header("Interface:")]
    public QuestUI QuestInterface;          // Дополнительные блоки заданий.
    [Header("Controllers:")]
    public MenuManager MenuController;      // Контроллер меню
    [Header("Monster names:")]
    public string[] MonsterNames;           // Массив имен монстров, которые будут в панели заданий.
    private System.Action<int, string> setQuestTextAction;                  // Действие для изменения текста.
    private System.Action<int, string, bool> setQuestButtonAction;          // Действие для кнопок получения награды.
    private System.Action<bool> setQuestCompleteAction;                     // Действие, если задание выполнено.
    private int extraQuestsNumber;                                          // Количество дополнительных заданий.
    private List<int> extraQuestsMonsters = new List<int>();                // Индексы монстров дополнительных заданий.

    public static QuestController Instance { get; private set; }            // Instance.

    public System.Action<int> changeBossKills;      // Действие, если изменилось количество убийств боссов.
    private int bossKills;
    public int BossKills { get { return bossKills; } }

    private void Awake()
    {
        Instance = this;

        // Вписать квесты
        if (MonsterNames.Length > 0 && maxN > 0)
        {

            foreach (string name in MonsterNames)
            {
                // Dictionary.Add throws on a duplicate key, so MonsterNames must hold distinct
                // names.
                QuestsList.Add(name, new Quests(name, startN));
            }
        }

        if (QuestInterface)
        {
            // Подписываемся на действия
            setQuestTextAction += QuestInterface.SetExtraText;
            setQuestButtonAction += QuestInterface.SetExtraButton;
            setQuestCompleteAction += QuestInterface.ButtonAnimation;
            changeBossKills += QuestInterface.SetBossKills;
            // Подписываем кнопки
            for (int i=0; i < QuestInterface.ExtraQuestElements.Length; i++)
            {
                if (QuestInterface.ExtraQuestElements[i].QuestButton)
                {
                    // Copy of i for the closure. Capturing i itself would give every button the
                    // final loop value.
                    int j = i;
                    QuestInterface.ExtraQuestElements[i].QuestButton.onClick.AddListener(delegate { GetPrize(j); });
                }
            }
        }

        // Запуск игры.
        StartRound();
    }

    // Перезагрузка раунда
    public void StartRound()
    {
        bossKills = 0;
        if (changeBossKills != null)
            changeBossKills(bossKills);
        // Если список квестов не пустой.
        int namesCount = MonsterNames.Length;
        // With no quests built (empty MonsterNames or maxN of 0), a new round only resets boss
        // kills.
        if (QuestsList.Count > 0)
        {
            for (int i = 0; i < namesCount; i++)
            {
                QuestsList[MonsterNames[i]].N = startN;
                QuestsList[MonsterNames[i]].kills = 0;
                QuestsList[MonsterNames[i]].isActive = false;
            }
            // Генерация заданий.
            extraQuestsMonsters.Clear();
            if (QuestInterface)
            {
                extraQuestsNumber = QuestInterface.ExtraQuestElements.Length;
                // Slots are filled only when there is at least one monster per slot; otherwise no
                // quest is active.
                if (MonsterNames.Length >= extraQuestsNumber)
                {
                    int randomID = 0, halfSize = (namesCount + 1) / 2;
                    for (int i = 0; i < extraQuestsNumber; i++)
                    {
                        // Even slots draw from the first half of MonsterNames and odd slots from
                        // the second. With 8 names halfSize is 4, so even slots pick 0 to 3 and
                        // odd slots pick 4 to 7; with 5 names the first half holds 0 to 2. Each
                        // half has at least as many ids as slots of its parity.
                        if (i % 2 == 0)
                        {
							// With three names or fewer, an even slot gets the first id not in use.
							// Odd slots draw from 1 to namesCount-1.
							if ( namesCount <= 3 )
							{
								randomID = 0;
								while (extraQuestsMonsters.Contains(randomID)) randomID++;
							}
							else
							{
								do{
									randomID = Random.Range(0, 100) % halfSize;
								}while( extraQuestsMonsters.Contains(randomID ));
							}
                        }
                        else
                        {
							if( namesCount <= 3 )
							{
								randomID = Random.Range(1, namesCount);
							}
							else
							{
								do{
									randomID = halfSize +( Random.Range(0, 100) % (namesCount - halfSize) );
								}while( extraQuestsMonsters.Contains( randomID ) );
							}

                        }
                        extraQuestsMonsters.Add(randomID);
                        // int Random.Range excludes its upper bound, so the prize is N-2 to N. For
                        // N of 5 it is 3, 4 or 5.
                        QuestsList[MonsterNames[randomID]].Prize = Random.Range(QuestsList[MonsterNames[randomID]].N - 2, QuestsList[MonsterNames[randomID]].N + 1);
                        QuestsList[MonsterNames[randomID]].isActive = true;
                    }
                }

            }
        }
    }

    // Убили монстра
    public void KillMonster( string monsterName )
    {
        // kills is capped at N. Once it is reached, every further kill re-sends completion and
        // restarts the blink.
        if (QuestsList.ContainsKey(monsterName) && QuestsList[monsterName].isActive)
        {
            // Добавляем убийство.
            if (QuestsList[monsterName].kills < QuestsList[monsterName].N)
            {
                QuestsList[monsterName].kills++;
            }

            // Если убийств достаточно.
            if (QuestsList[monsterName].kills == QuestsList[monsterName].N && setQuestCompleteAction != null)
            {
                setQuestCompleteAction(true);
            }
        }
    }

    // Получить награду.
    public void GetPrize(int btnNumber)
    {
        // btnNumber is the slot index bound in Awake. Completion is not rechecked here;
        // OpenQuestPanel makes the button interactable only when kills equals N.
        string monsterName = MonsterNames[extraQuestsMonsters[btnNumber]];

        if (MoneyController.Instance && QuestsList.ContainsKey(monsterName))
        {
            MoneyController.Instance.AddMoney(QuestsList[monsterName].Prize);
            GenerateQuest(btnNumber);
            // GenerateQuest switches the blink off, so CheckQuests must run after it to switch the
            // blink back on if another active quest is still complete.
            CheckQuests();
        }
    }

    // Проверка заданий.
    public void CheckQuests()
    {
        bool hasCompleted = false;

        foreach (Quests quest in QuestsList.Values)
        {
            if (quest.isActive && quest.kills >= quest.N)
            {
                hasCompleted = true;
                break;
            }
        }
        if(setQuestCompleteAction != null)
            setQuestCompleteAction(hasCompleted);
    }
	public void GenerateQuest( int num )
	{
		int randomID = 0, namesCount = MonsterNames.Length;
		int halfSize = (namesCount + 1) / 2;
		int oldID = extraQuestsMonsters[num];
		QuestsList[MonsterNames[oldID]].isActive = false;
		// N grows by one per claim up to maxN (5, 6 … 10 with the defaults).
		if ( QuestsList[MonsterNames[oldID]].N < maxN )
		{
			QuestsList[MonsterNames[oldID]].N++;
		}
		QuestsList[MonsterNames[oldID]].kills = 0;
		// oldID is still in extraQuestsMonsters at this point, so the random draws cannot return
		// it, unless every other id it could take is in use.
		if (  namesCount <= 3 )
		{
			// For small lists, up to 11 random draws are made, then the first id not in use is
			// taken.
			int draws = 0;
			
			do{
				randomID = Random.Range( 0, 100 ) % namesCount;
				draws ++;
				if ( draws > 10 )
				{
					randomID = -1;
					break;
				}
			}while( extraQuestsMonsters.Contains( randomID ) );
			if ( randomID < 0 || randomID >= namesCount )
			{
				randomID = oldID;
				for ( int x=0; x < namesCount; x ++ )
				{
					if ( !extraQuestsMonsters.Contains( x ) )
					{
						randomID = x;
						break;
					}
				}
			}
		}else if (Enumerable.Range(oldID < halfSize ? 0 : halfSize, oldID < halfSize ? halfSize : namesCount - halfSize).All(extraQuestsMonsters.Contains))
		{
			randomID = oldID;
		}else
		{
			// The new id stays in the same half as the old one, which keeps the even/odd split
			// made in StartRound.
			if (oldID < halfSize)
			{
				do{
					randomID = Random.Range(0, 100) % halfSize;
				}while( extraQuestsMonsters.Contains(randomID ));
			}
			else
			{
				do{
					randomID = halfSize + Random.Range(0, 100) % (namesCount - halfSize);
				}while( extraQuestsMonsters.Contains(randomID ));
			}
		}
		extraQuestsMonsters[ num ] = randomID;
		QuestsList[MonsterNames[randomID]].Prize = Random.Range( QuestsList[MonsterNames[randomID]].N - 2, QuestsList[MonsterNames[randomID]].N + 1 );
		QuestsList[MonsterNames[randomID]].isActive = true;
		if ( setQuestCompleteAction != null )
			setQuestCompleteAction( false );
		OpenQuestPanel();
	}

    // Добавить убийство босса.
    public void AddBossKill(GameObject killedBoss)
    {
        if (killedBoss)
        {
            bossKills++;
            // All onDead listeners on the boss are removed, not only this one.
            Invector.CharacterController.vCharacter bossBrain = killedBoss.GetComponent<Invector.CharacterController.vCharacter>();
            if (bossBrain)
                bossBrain.onDead.RemoveAllListeners();

            if (changeBossKills != null)
                changeBossKills(bossKills);
            if (QuestInterface)
                QuestInterface.SetTaskBossText(false, string.Empty);
        }
    }

    // Открытие панели заданий.
    public void OpenQuestPanel()
    {
		if ( extraQuestsMonsters.Count > 0 )
		{
			for (int i = 0; i < extraQuestsMonsters.Count; i ++)
			{
				string monsterName = MonsterNames[extraQuestsMonsters[i]];
				if (QuestsList.ContainsKey(monsterName))
				{
					string questInfo = "Defeat " + monsterName + " " + QuestsList[monsterName].kills + "/" + QuestsList[monsterName].N;
					if (setQuestTextAction != null)
						setQuestTextAction(i, questInfo);
					// The claim button is interactable only when kills equals N exactly.
					if (setQuestButtonAction != null)
						setQuestButtonAction(i, QuestsList[monsterName].Prize.ToString(), QuestsList[monsterName].kills == QuestsList[monsterName].N);
				}
			}
		}
       
    }
}
