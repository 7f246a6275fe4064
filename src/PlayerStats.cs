/*
 * Tracks the player's survival stats, experience and gold on one scene object. Once per second
 * while ticking is on, Update clamps food, water and health, drains food and water, moves warmth
 * by swimming, time of day and nearby lit fires, deals one damage per depleted stat, refreshes the
 * bars and ends the game at zero health. Experience is a static total raised by game events wired
 * in OnEnable and turned into a level by an exponential curve, while gold is kept in PlayerPrefs.
 * Awake publishes the instance, and Start raises playerStart one frame later.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;


public class PlayerStats : EnvironmentObject
{
    public const string experienceKey = "EXPERIENCE";

	[Header("Player Stats")]
	public static float maxHealth = 600;
	public static float maxEat = 1500;
	/// <summary>
	/// Static initializers run in text order, so maxHealth is already 600 here; the result also
	/// depends on SunController.dayLong at type initialization.
	/// </summary>
	public static float maxWater = SunController.dayLong * 3 - maxHealth;
	public static float maxWarmLevel = 1800;
	public static float maxStamina = 300;

	public float
        water_Level;
	public float stamina_Level;
	public float health_Level;
	public float eat_Level;
	public float warm_Level;

	public float fishEdu = 1;

	public Vector3 spawnPlace;

	/// <summary>
	/// Set in Awake; the static PlayerStart reads its transform through it.
	/// </summary>
	public static PlayerStats instance;

	/// <summary>
	/// Starting values before anything is loaded; the experience rewards are built here so OnEnable
	/// can look them up.
	/// </summary>
	public PlayerStats()
	{
		water_Level = SunController.dayLong*3 - maxHealth / 2;
		stamina_Level = maxStamina / 2;
		health_Level = maxHealth;
		eat_Level = maxEat;
		warm_Level = maxWarmLevel;
		nearFire = new List<GameFire>();
        
        // Keeping these delegates in one dictionary lets OnDisable remove exactly the instances
        // OnEnable added.
        expireanceList = new Dictionary<string, Action>()
	    {
	        {
                "destroy", () =>
                {
                    experience += 2;
                }
            },
	        {
                "gotDrop", () =>
                {
                    experience++;
                }
            },
	        {
                "itemPlaced", () =>
                {
                    experience += 5;
                }
            },
            {
                "craftItem",()=> {
                    experience += 3;
                }
            },
	        {
                "fishingSucseed",()=> {
                    experience += 5;
                }
            },
	        {
                "GetExpForCraft",()=> {
                    experience += 5;
                }
            }
        };
	}

	[SerializeField] private bool addExp = false;

    /// <summary>
    /// Backing delegates for the custom events, so PlayerStart and PlayerUpdate can test for null
    /// and invoke them; being static, handlers stay registered across instances until removed.
    /// </summary>
    private static Action _playerStart;
    private static Action _playerUpdate;

    public static event Action playerStart
    {
        add { _playerStart += value; }
        remove { _playerStart -= value; }
    }

    public static event Action playerUpdate
    {
        add { _playerUpdate += value; }
        remove { _playerUpdate -= value; }
    }

    private static int _experience;

    public static int experience
    {
        get { return _experience; }
        set
        {
            // The level is read before and after the write; any change, up or down, raises
            // onPlayerLevelUp once, even when several levels are crossed at once.
            int level = GetCurrentLevel();
            _experience = value;
            int nextLevel = GetCurrentLevel();

            if (nextLevel != level)
            {
                onPlayerLevelUp();
            }

            // UnityEngine.Object's bool conversion skips the interface update when no interface
            // exists or it has been destroyed.
            if (InterfaceController.Instance)
            {
                InterfaceController.Instance.SetExperience(GetCurrentLevel().ToString(),
                    GetExpToNextLevel(_experience));
            }
        }
    }

    public static float ExpToLevel(int level)
    {
        // Threshold of total experience for a level: 0 for level 1 and below, otherwise
        // 50·2^(0.2070683·(level−1))−50, about 7.7 for level 2, 16.6 for level 3 and 52.5 for
        // level 6.
        return (level > 1) ? 50 * Mathf.Pow(2, 0.2070683f * (level - 1)) - 50 : 0;
    }

    public static int GetCurrentLevel()
    {
        // Counts upward until a threshold exceeds the stored total. With 10 experience, levels 1
        // (0) and 2 (7.7) pass and 3 (16.6) fails, so it returns 2; 0 experience gives 1 and a
        // negative total gives 0.
        int level = 1;
        while (_experience >= ExpToLevel(level))
        {
            level++;
        }
        return level - 1;
    }

    public static float GetExpToNextLevel(int experience)
    {
        // Progress from the current level's threshold toward the next, normally 0 to 1; the level
        // comes from the stored total, not the argument. For 10 experience: (10 − 7.7) / (16.6 −
        // 7.7) ≈ 0.26.
        return (experience - ExpToLevel(GetCurrentLevel())) /
               (ExpToLevel(GetCurrentLevel() + 1) - ExpToLevel(GetCurrentLevel()));
    }

    public static int GetPlayerLevel(int experience)
    {
        // Counts from 2 while the argument exceeds 50·2^(0.2070683·level), so it never returns
        // below 2; for 60 experience the first bound, about 66.6, already stops it at 2.
        int level = 2;
        while (experience > 50 * Mathf.Pow(2, 0.2070683f * level))
        {
            level++;
        }
        return level;
    }

    /// <summary>
    /// Starts as an empty lambda so the experience setter can invoke it without a null check.
    /// </summary>
    public static Action onPlayerLevelUp = () => { };

    public const string GOLD_KEY = "GOLD";

    [Header("Player Gold")]
    protected byte[] byteGoldValue;

    /// <summary>
    /// Holds the amount as its four BitConverter bytes; the getter creates zero bytes on first
    /// read, so an unset value reads 0.
    /// </summary>
    public int goldValue
    {
        get
        {
            if (byteGoldValue == null)
            {
                byteGoldValue = System.BitConverter.GetBytes(0);
            }
            return System.BitConverter.ToInt32(byteGoldValue, 0);
        }
        set
        {
            byteGoldValue = System.BitConverter.GetBytes(value);
        }
    }

    private void fishingSucseed(bool state)
    {
        // Only a successful fishing result earns the 5 points.
        if (!state) return;

        experience += 5;
    }

    private void GetExpForCraft(int deep)
    {
        // The reward grows fivefold per depth: depth 1 gives 1, 2 gives 5, 3 gives 25; depth 0
        // gives 0.2, truncated to 0.
        experience += (int) Mathf.Pow(5, deep - 1);
        Debug.Log(deep);
    }

    public static void PlayerStart()
    {
        // With no playerStart handler it logs and returns before recording the spawn point, so
        // SetDefaultPosition would return to whatever spawnPlace held.
        if (_playerStart == null)
        {
            Debug.LogError("playerStart == null");
            return;
        }

        instance.spawnPlace = instance.transform.position;
        _playerStart();
    }

    public static void PlayerUpdate()
    {
        if (_playerUpdate == null)
        {
            Debug.LogError("playerUpdate == null");
            return;
        }
        _playerUpdate();
    }


    private bool _isFireNear = false;
    private bool _isSwiming = false;
    
    List<GameFire> nearFire;

    IEnumerator damageIndicator;

    float _addSpeed = 600;

    readonly string[] _coldMsgs = new[]
    {
        "I feel so cold!"
    };

    readonly string[] _hotMsgs = new[]
    {
        "It's so hot!"
    };

    readonly string[] _eatMsgs = new[]
    {
        "Im so hungry"
    };

    readonly string[] _waterMsgs = new[]
    {
        "I need some water"
    };


    float time;
    float tickRate = 1;
    void Update()
    {
        // Runs every frame before the tick gate, so playerUpdate handlers keep running while stats
        // are stopped.
        PlayerUpdate();

        if (!isStatsTick) return;
            
            // Returns until tickRate seconds have passed since the last tick, so the drains below
            // are per second, not per frame.
            if (time + tickRate > Time.time) return;
        time = Time.time;
       

        // Clamping comes before the decrements, so after a tick food and water can sit at −1, and
        // health above max is trimmed only on the next tick.
        health_Level = health_Level > maxHealth ? maxHealth : health_Level;
        eat_Level = eat_Level > maxEat ? maxEat : eat_Level < 0 ? 0 : eat_Level;
        water_Level = water_Level > maxWater ? maxWater : water_Level < 0 ? 0 : water_Level;

        eat_Level--;
        water_Level--;
        if (_isSwiming) {
            warm_Level -= 2;
        }

        // Net warmth per tick: +1 by day, −1 at night, another −2 while swimming; swimming at
        // night with no fire loses 3 per tick.
        warm_Level += SunController.isNight() ? -1 : 1;

        // Fire heat is added only below 75% of max (1350), so it stops there and only daytime
        // warming continues to the 1800 cap.
        if (_isFireNear && warm_Level < maxWarmLevel - (maxWarmLevel * 0.25f))
                warm_Level += 5;
        warm_Level = warm_Level > maxWarmLevel ? maxWarmLevel : warm_Level;

        // Each depleted stat shows its tip and deals 1 damage, so up to 3 damage per tick.
        if (eat_Level <= 0)
        {
            GameEvents.EventManager.Instance.SetTip(_eatMsgs[0]);
            GetDamage(1);
        }
        if (water_Level <= 0)
        {
            GameEvents.EventManager.Instance.SetTip(_waterMsgs[0]);
            GetDamage(1);

        }
        if (warm_Level <= 0)
        {
            warm_Level = 0;
            GameEvents.EventManager.Instance.SetTip(_coldMsgs[0]);

            GetDamage(1);
        }
        
        UpdateBars();

        // The heal button shows at 20% health or less, 120 of 600.
        InterfaceController.Instance.SetActiveHealButton(health_Level <= (maxHealth*.2f) ? true : false);
        if (health_Level <= 0)
            SaveController.instance.GameOver(true);
    }

     private void Awake()
    {
        // Publishes the instance before any Start runs and prepares a damage-fade enumerator so
        // IndicateDamage always has one to stop.
        instance = this;
        StartStatsTick();
        damageIndicator = indicateDamage();
        
    }

    IEnumerator Start()
    {
        // Waiting one frame lets other objects' Start methods run first, so handlers they add to
        // playerStart are in place when it fires.
        yield return null;
        PlayerStart();
        // Adding zero changes no total; with an EventManager it takes the event path, otherwise it
        // rewrites the same prefs value.
        CallAddGold(0);

        if (MySingleton.isNewGame)
            instance.SetDefaultStats();
        
        StartStatsTick();
    }

    private void OnDestroy()
    {
        // Experience is static and outlives this object, so it is reset here; the setter also
        // reports the level change.
        goldValue = 0;
        experience = 0;
    }

    public void StartStatsTick()
    {
        isStatsTick = true;
    }

    public void StopStatsTick()
    {
        isStatsTick = false;
    }
    
    public void LoadWaterValue(int waterLevel)
    {
        water_Level = waterLevel;
    }

    Dictionary<string, Action> expireanceList;

    bool isStatsTick;

    public override void OnEnable()
    {
        // Each of the eight subscriptions made here is removed in OnDisable; three experience
        // rewards come from the dictionary, fishing and crafting use the methods above.
        GameEvents.EventManager.Instance.onEat += Eating;
        GameEvents.EventManager.Instance.addGold += AddGold;

        UserControl.onSetSwim += SetSwim;
        GameEvents.EventManager.Instance.onFinishFishing += fishingSucseed;
        destroy += expireanceList["destroy"];
        GameItems.CraftManager.itemCrafted += GetExpForCraft;
        GameItems.DB_Core.gotDrop += expireanceList["gotDrop"];
        GameItems.PlaceItem.itemPlaced += expireanceList["itemPlaced"];
    }

    void OnDisable()
    {
        GameEvents.EventManager.Instance.onFinishFishing -= fishingSucseed;
        destroy -= expireanceList["destroy"];
        GameItems.DB_Core.gotDrop -= expireanceList["gotDrop"];
        GameItems.PlaceItem.itemPlaced -= expireanceList["itemPlaced"];
        GameItems.CraftManager.itemCrafted -= GetExpForCraft;

        UserControl.onSetSwim -= SetSwim;
        GameEvents.EventManager.Instance.onEat -= Eating;
        GameEvents.EventManager.Instance.addGold -= AddGold;
    }

    void SetSwim(bool state)
    {
        _isSwiming = state;
    }

    void Eating(int id)
    {
        // Scores are added without a cap (the next tick clamps food, water and health), then one
        // of that item is taken from the inventory.
        Debug.LogWarning("Eating " + id);
        GameItems.ItemData data = DataService.GetItemData(id);
        eat_Level += data.eatScores;
        health_Level += data.healthScores;
        water_Level += data.waterScores;

        InventoryDB.inventoryDB.RemoveItem(id, 1);

    }

    public void AddGold(int val)
    {
        // Starts from the prefs total rather than goldValue; stored 100 plus 25 stores, reports
        // and logs 125.
        goldValue = PlayerPrefs.GetInt(GOLD_KEY) + val;

        PlayerPrefs.SetInt(GOLD_KEY, goldValue);
        GameEvents.EventManager.Instance.OnFinishAddingGold(goldValue);
        MySingleton.Instance.googleAnalytics.SendEvent("Cloud Gold Total", goldValue.ToString(), "GoldValue", 1);
        Debug.Log("goldValue " + goldValue);
    }

    public void SetDefaultPosition()
    {
        transform.position = spawnPlace;
    }

    public void SetDefaultStats()
    {
        health_Level = maxHealth;
        warm_Level = maxWarmLevel / 2;
        eat_Level = maxEat;
        water_Level = maxWater / 2;
        UpdateBars();
    }

    public void SetMaxStats()
    {
        health_Level = maxHealth;
        warm_Level = maxWarmLevel;
        eat_Level = maxEat;
        water_Level = maxWater;
        UpdateBars();
    }

    public void HealUp()
    {
        // Negative health is raised to 0 first, so healing from −20 gives exactly 300; anything
        // above maxHealth is trimmed on the next tick.
        if (health_Level < 0)
            health_Level = 0;

        health_Level += maxHealth / 2;
    }

    void OnTriggerEnter(Collider collider)
    {
        if (collider.CompareTag("FirePlace"))
        {
            // The fire script may sit on the collider or a parent. Entering can only switch
            // _isFireNear on, from the entered fire's lit state.
            GameFire gf = collider.GetComponent<GameFire>();
            if (gf == null) gf = collider.GetComponentInParent<GameFire>();

                nearFire.Add(gf);
                    if(!_isFireNear)
                        _isFireNear = gf.IsFire();
                     gf.SetIndicatorActive(true);
            
        }
    }
    void OnTriggerExit(Collider collider)
    {
        if (collider.CompareTag("FirePlace"))
        {
            // Leaving recomputes _isFireNear from the remaining fires, stopping at the first lit
            // one.
            GameFire gf = collider.GetComponent<GameFire>();
            if (gf == null) gf = collider.GetComponentInParent<GameFire>();
            
            gf.SetIndicatorActive(false);
            nearFire.Remove(gf);
            _isFireNear = false;
            foreach (GameFire f in nearFire)
            {
                if (!_isFireNear)
                    _isFireNear = f.IsFire();
                if (f.IsFire())
                    break;
            }
        }
    }

    public void IndicateDamage()
    {        
        // Stopping the running fade before starting a new enumerator makes repeated hits restart
        // the flash instead of running two fades on one image.
        if (damageIndicator != null)
            StopCoroutine(damageIndicator);
        damageIndicator = indicateDamage();
        StartCoroutine(damageIndicator);
        
    }
    public IEnumerator indicateDamage()
    {
        InterfaceController.Instance.damageIndicator.enabled = true;
            for (float i = 0; i < 1; i += Time.deltaTime)
            {                
                yield return null;
                // Red minus black is red with alpha 0, so the image fades from opaque to
                // transparent red over about one second of frame time, then is hidden.
                InterfaceController.Instance.damageIndicator.color = Color.Lerp(Color.red, Color.red - Color.black, i);
            }
        InterfaceController.Instance.damageIndicator.enabled = false;
    }
    public override void GetDamage(int damage)
    {
        // A negative amount heals without the flash; the result is capped at maxHealth but not
        // floored at 0.
        if (damage > 0)
            IndicateDamage();

        health_Level -= damage;
        if (health_Level > maxHealth)
            health_Level = maxHealth;
        
        GameEvents.EventManager.Instance.UpdateInterfaceHealth(health_Level/maxHealth);
    }
    
    void UpdateBars()
    {
        GameEvents.EventManager.Instance.UpdateInterfaceEat(eat_Level / maxEat);
        GameEvents.EventManager.Instance.UpdateInterfaceHealth(health_Level / maxHealth);
        GameEvents.EventManager.Instance.UpdateInterfaceTemperature(warm_Level / maxWarmLevel);
        GameEvents.EventManager.Instance.UpdateInterfaceWater(water_Level / maxWater);

    }

    public static void CallAddGold(int count, bool forcePrefs = false)
    {
        // With an EventManager and no forcePrefs, gold goes through its AddGold and the same count
        // is added to the VIP rating; otherwise only the prefs total changes.
        if (GameEvents.EventManager.Instance != null && !forcePrefs)
        {
            GameEvents.EventManager.Instance.AddGold(count);

            Rating.RatingController.Instance.ApplyValue(Rating.RatingType.VIP, count);
        }
        else
        {
            int temp = PlayerPrefs.GetInt(GOLD_KEY) + count;

            PlayerPrefs.SetInt(GOLD_KEY, temp);
        }
    }
}
