using System;
using System.Collections;
using System.Collections.Generic;
using Lorvizo;
using Lorvizo.DebugModule;
using UnityEngine;
using System.Linq;
#if UNITY_IPHONE
using UnityEngine.iOS;
#else
using GameWrapperPlatform;
#endif
using UnityEngine.Events;

/// <summary>
/// Содержит информацию и общую функциональность глобальных данных
/// </summary>
public class GlobalGame : MonoBehaviour
{  
    [SerializeField]
    private float _time;
    /// <summary>
    /// Количество допинов для просмотра рекламы
    /// </summary>
    public static int adCharges = 0;

    /// <summary>
    /// Время останова
    /// </summary>
    private DateTime prevT;
    /// <summary>
    /// Максимальное количество заряда
    /// </summary>
    public float maxCapacity = 0;

    /// <summary>
    /// На единицу продлевает
    /// </summary>
    public float addFuel = 0;

    /// <summary>
    /// Время в секундах, через которое заряд будет востановлен
    /// 
    /// </summary>
    [SerializeField]
    private float cooldown = 150.0f;

    /// <summary>
    /// Получение инстанса класса GlobalGame
    /// </summary>
    public static GlobalGame Instance
    {
        get
        {
            if (_instance == null)
            {
                var go = new GameObject("__globalGame");
                _instance = go.AddComponent<GlobalGame>();
                _instance.SetManagers();
                DontDestroyOnLoad(go);
                InitGameCenter();
            }
            
            return _instance;
        }
    }

    /// <summary>
    /// Инициирование класса GlobalGame
    /// </summary>
    /// <returns> Возвращает инстанс класса GlobalGame</returns>
    public static GlobalGame Init()
    {
        return Instance;
    }

    /// <summary>
    /// Инит
    /// </summary>
    private void SetManagers()
    {
        maxCapacity = DPGameConfig.GetFuelConfig()["Capacity"];
        cooldown = DPGameConfig.GetFuelConfig()["Restore"];
        addFuel = DPGameConfig.GetFuelConfig()["AddFuelBuy"];

        InAppManager.OnPurchaseError += OnPurchaseError;
        InAppManager.OnPurchase += Purchase;
        InAppManager.OnRestore += Restore;
        InAppManager.instance.InitPurchases();

        NotificationWrapper.Init();

        Shader.WarmupAllShaders();

        CheckRestore();

        InitRensaFen();

        if (GUIUpperPanel.Instance != null)
            GUIUpperPanel.Instance.UpdatePanel();

        prevT = DateTime.UtcNow;
    }

    private void Start()
    {

    }

    /// <summary>
    /// Инициализируем SDk моб баннеров
    /// </summary>
    private void InitRensaFen()
    {
        HeroCraftSDK.API.Core.Initialize(string.Empty, false, 0, 13, 138, true, false);
    }
    /// <summary>
    /// Подключает читы
    /// </summary>
    public static void EnableCheats()
    {
        DebugFacade.Init();
        if(_cheatsAction == null)
            _cheatsAction = new UnityAction(TestDPCheats.CeateCheats);
        DebugFacade.CustomAction = _cheatsAction;

    }

    /// <summary>
    /// Геймовый ивент
    /// </summary>
    /// <param name="name">Наименование ивента</param>
    /// <param name="parameters">Параметры</param>
    public void LogEvent(string name, IDictionary<string, object> parameters)
    {
        Amplitude.Instance.logEvent(name, parameters);
        Dictionary<string, object> resultDic = Merge(AddParameters(), parameters as Dictionary<string, object>);
        Lorvizo.Social.FBLeaderboard.FacebookLog(name, null, resultDic);
    }

    /// <summary>
    /// Геймовый ивент
    /// </summary>
    /// <param name="name">Наименование ивента</param>
    /// <param name="parameters">Параметры</param>
    /// <param name="addParameters">Дополнительные параметры</param>
    public void LogEvent(string name, IDictionary<string, object> parameters, IDictionary<string, object> addParameters)
    {
        Amplitude.Instance.logEvent(name, parameters);
        Dictionary<string, object> resultDic = Merge(AddParameters(), parameters as Dictionary<string, object>);
        resultDic = Merge(resultDic, addParameters as Dictionary<string, object>);
        Lorvizo.Social.FBLeaderboard.FacebookLog(name, null, resultDic);
    }

    /// <summary>
    /// Геймовый ивент
    /// </summary>
    /// <param name="name">Наименование ивента</param>
    public void LogEvent(string name)
    {
        Amplitude.Instance.logEvent(name);
        Dictionary<string, object> resultDic = AddParameters();
        Lorvizo.Social.FBLeaderboard.FacebookLog(name, null, resultDic);
    }

    /// <summary>
    /// Фиксирует реализацию
    /// </summary>
    /// <param name="productId"> Id объекта</param>
    /// <param name="price"> цена</param>
    /// <param name="normalPrice">Нормальная цена</param>
    /// <param name="currency"> Валюта</param>
    public void LogRevenue(string productId, double price, float normalPrice, string currency = "")
    {
        Amplitude.Instance.logRevenue(productId, 1, price);
        Dictionary<string, object> resultDic = AddParameters();
        Lorvizo.Social.FBLeaderboard.FacebookLogPurchase((float)price, productId, currency, resultDic);
    }

    private Dictionary<string, object> Merge(Dictionary<string, object> obj1, Dictionary<string, object> obj2)
    {
        foreach (var obj in obj2)
            obj1.Add(obj.Key, obj.Value);
        return obj1;
    }

    private Dictionary<string, object> AddParameters()
    {
        int win = ProgressCokies.levels.CountWonTotal;
        int loses = ProgressCokies.levels.CountLosesTotal;
        int total = loses + win;
        Dictionary<string, object> dic = new Dictionary<string, object>()
        {
            {"coins_balance", ProgressCokies.shop.money},
            {"gold_balance", ProgressCokies.shop.premMoney},
            {"missions_played", total },
            {"missions_win", win },
            {"missions_lost", loses },
        };
        return dic;
    }

    public void UpdateUserProperty(string name, int value, bool once = false)
    {
        if (!once)
        {
            Amplitude.Instance.setUserProperty(name, value);

        }
        else
        {
            Amplitude.Instance.setOnceUserProperty(name, value);
        }
    }

    public void AddUserProperty(string name, int value)
    {
        Amplitude.Instance.addUserProperty(name, value);
    }

    public void SetUserProperties(IDictionary<string, object> values)
    {
        Amplitude.Instance.setUserProperties(values);
    }

    /// <summary>
    /// Обновим состояние топлива
    /// </summary>
    public void UpdateMaxCapacity()
    {
        //Пробегаем по приобретённым машинам
        maxCapacity = DPGameConfig.GetFuelConfig()["Capacity"];
        for (int j = 0; j < ProgressCokies.shop.cars.Length; j++)
        {
            if (ProgressCokies.shop.cars[j].bought)
            {
                maxCapacity += addFuel;
            }
        }
    }

    /// <summary>
    /// Проверяем загруженность и расчитываем заряды
    /// </summary>
    private void CheckRestore()
    {
        UpdateMaxCapacity();

        //Перерассчитаем время
        Debug.Log("Fuel Max Capacity: " + maxCapacity);
        TimeSpan timePath = DateTime.UtcNow - ProgressCokies.progressGame.prevTimeDecrease;
        float res = (float)timePath.TotalSeconds / cooldown;
        Debug.Log("Add fuel: " + res);
        if (ProgressCokies.progressGame.CountFuel < maxCapacity)
        {
            int val = (int) Mathf.Clamp((ProgressCokies.progressGame.CountFuel + (int)res), 0, maxCapacity);
            DPPrices.AddFuelPack(val - ProgressCokies.progressGame.CountFuel, "Restore", "Start");

            //Если res меньше 1, то на нет и суда нет)
			ProgressCokies.progressGame.CountFuel = val;
            //Если помимо запасов ещё и остаток времени остался!
            ProgressCokies.progressGame.prevTimeDecrease = ProgressCokies.progressGame.prevTimeDecrease.AddSeconds(cooldown * (int) res);
        }

        {
            _time = (float) timePath.TotalSeconds - cooldown * (int) res;
            if (ProgressCokies.progressGame.CountFuel >= maxCapacity)
                _time = 0;
        }
    }

    public static void InitGameCenter()
    {
        Debug.Log("Initing Game Center Wrapper");
        GameWrapper.Init();
        Instance.StartCoroutine(WaitForGameCenter());

    }

    static IEnumerator WaitForGameCenter()
    {
        while (!GameWrapper.isLoggedIn)
        {
            yield return 0;
        }
        Debug.Log("Loading game saves from Game Manager");
        GameWrapper.LoadGameSaves();
    }
  
    private void Restore(string arg1, string arg2, string arg3)
    {
    }

    private void Purchase(string arg1, string arg2, string arg3)
    {
    }

    private void OnPurchaseError(string arg1, string arg2)
    {
    }

    private void Update()
    {

        if (Input.GetKeyDown(KeyCode.U))
        {
            SetFuel(-1, "Testing", "Globally");
        }
        else if (Input.GetKeyDown(KeyCode.I))
        {
            SetFuel(1, "Testing", "Globally");
        }

        //Если заряд максимальный не трогаем!
        if (ProgressCokies.progressGame.CountFuel >= maxCapacity) return;
        if (_time > cooldown)
        {

            ProgressCokies.progressGame.CountFuel++;
            DPPrices.AddFuelPack(1, "Restore", "Globally");
            UpdateTimer();

            if (GUIUpperPanel.Instance != null)
                GUIUpperPanel.Instance.UpdatePanel();

        }
        _time += Time.unscaledDeltaTime;
        prevT = DateTime.UtcNow;
    }

    private void OnApplicationPause(bool pause)
    {
        if (!pause)
        {
            CheckRestore();
        }
    }

	void OnApplicationFocus(bool focus){
		if (focus) {
			bool enablePerspective = AndroidRotationLockUtil.AllowAutorotation ();
			Screen.autorotateToLandscapeRight = enablePerspective;
			Screen.autorotateToLandscapeLeft = enablePerspective;
		}
	}

    /// <summary>
    /// Устанавливает заряд и возвращает удачу установки
    /// </summary>
    /// <param name="count">Кол-во, отрицательное выч</param>
    /// <param name="reason">Причина</param>
    /// <param name="location">Местоположение</param>
    public bool SetFuel(int count, string reason, string location)
    {
        bool res = (ProgressCokies.progressGame.CountFuel + count >= 0)? true: false;
        if (res)
        {
            if (count < 0)
            {
                ProgressCokies.Daily.fuelUsed.count -= count;
                ProgressCokies.gamesMission.GetMission(SCRDailyMission.eTypeTask.FuelUsed).MyValues -= count;
            }
            ProgressCokies.progressGame.countFuel += count;
            DPPrices.AddFuelPack(count, reason, location);

            if (GUIUpperPanel.Instance != null)
                GUIUpperPanel.Instance.UpdatePanel();
        }
        if (ProgressCokies.progressGame.CountFuel >= maxCapacity)
        {
            UpdateTimer();
        }
        return res;
    }

    /// <summary>
    /// Обнуляем таймер
    /// </summary>
    public void UpdateTimer()
    {
        _time = 0;
        ProgressCokies.progressGame.prevTimeDecrease = DateTime.UtcNow;
    }

    /// <summary>
    /// Прогресс заряда
    /// </summary>
    public float ProggressFill
    {
        get
        {
            //если максимальное значение заряда или бесконечное топливо, то текущий заряд не изменять
            if (ProgressCokies.progressGame.CountFuel >= maxCapacity || ProgressCokies.progressGame.InfinityFuel)
                return 1;
            return _time / cooldown;
        }
    }

    /// <summary>
    /// Счётчик
    /// </summary>
    public float TimeLeft
    {
        get
        {
            if (ProgressCokies.progressGame.CountFuel >= maxCapacity)
                return 0;
            else return cooldown - _time;
        }
    }

    /// <summary>
    /// Кулдаун востановления
    /// </summary>
    public float Cooldown
    {
        get
        {
            return cooldown;
        }
    }
    private static GlobalGame _instance;
    private static UnityAction _cheatsAction;
}
