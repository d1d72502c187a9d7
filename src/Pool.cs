/*
 * Keeps one scene-wide object pool built on PoolBase, with entries keyed by eTypePool names, and
 * offers static calls that spawn a pooled object at a position. The instance is found lazily in
 * the scene. Start builds the pool, runs Initialize on each IInit in its children, then reads the
 * serialized list. The Init coroutine instead clears poolList, destroys the existing children,
 * waits one frame, re-adds every entry with its count and copies the result to the serialized
 * list.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class Pool : PoolBase
{
    /// <summary>
    /// Member names double as pool keys: Init registers them through ToString and RocketMissile
    /// builds "Missile_" plus a number, so renaming a member changes which entry is found.
    /// </summary>
    public enum eTypePool
    {
        None,
        Bullet,
        Missile_1,
        Boom_Enemy_Dcr,
        Boom_Rocket_Dcr,
        Ololololololo,

        RocketSmoke,

        Bike_OBS,
        Carriage_OBS,
        Jeep_OBS,
        Passenger_Obs,
        Car_5_OBS,
        Shoot_Scrap_Dcr,

        Health_Booster_Reward,
        Rocket_Booster_Reward,
        Oil_Booster_Reward,
        Wheel_Scrap_Obs,
        LowHP_Scrap_Obs,
        Box_Scrap_Obs,
        Boom_Box_dcr,
        Boom_Mine_dcr,
        rust1_car_pool,

        Granade,
        Bomb,

        Baggy_Scrap_Obs,
        /*Missile Staff*/
        Missile_2,
        Missile_3,
        Missile_4,
        Missile_5,
        Shoot_Spark_1,
        Shoot_Spark_2,
        Shoot_Spark_3,
        Shoot_Spark_4,

        /*Emptyshells*/
        Sleeve,

        /*Boom Staff*/
        boom_big_dcr,
        boom_boom_dcr,
        boom_barrel_dcr,
        boom_box_dcr_1,

        /*Boosters (On)*/
        Health_Booster_On,
        Rocket_Booster_On,
        Oil_Booster_On,

        Car_6_OBS,
        Bomb_enemy,
        Truck_OBS,
        Tank_OBS,
        Bullet_shot,
        Bullet_shotgun,
        Car_7_OBS,
        Ram_efc,
        boom_missile_dcr,
        boom_start_dcr,
        Car_8_OBS,
        boom_car_dcr,
        boom_kamikaze_dcr,
        Boom_Mine_Ttutorial_dcr,

        Car_9_scrap,
        Dump_Explosion_Dcr,
        shot_granate_dcr,

    }

    [SerializeField]
    bool initialize;

    static Pool _instance;

    /// <summary>
    /// Looks up the scene's Pool on first use and caches it; because Unity's == treats a destroyed
    /// object as null, the search runs again after the cached Pool is destroyed, and yields null
    /// when none exists.
    /// </summary>
    public static Pool instance
    {
        get
        {
            if (_instance == null)
            {
                _instance = FindObjectOfType<Pool>();
            }
            return _instance;
        }
        set { _instance = value; }
    }

    bool generated = false;

    /// <summary>
    /// Must run as a coroutine, for example through StartCoroutine, since it yields once between
    /// destroying the old children and adding the new entries.
    /// </summary>
    public static IEnumerator Init(GameObject gameObject)
    {

        instance.poolList.Clear();

        // Destroy only takes effect at the end of the frame, so childCount stays the same while
        // this loop runs and each child index stays valid.
        for (int i = 0; i < instance.transform.childCount; i++)
        {
            Destroy(instance.transform.GetChild(i).gameObject);
        }

        // Waits one frame so the destroyed children are gone before new pool objects are added.
        yield return null;

        // Each call hands PoolBase.Add an enum name as key and a count, for example 50 for Bullet;
        // these keys are the strings spawnAtPoint is later asked for.
        instance.Add(eTypePool.Bullet.ToString(), 50);
        instance.Add(eTypePool.Missile_1.ToString(), 4);

        // Missile_1 through Missile_5 are the keys RocketMissile reaches with type values 1 to 5.
        instance.Add(eTypePool.Missile_2.ToString(), 4);
        instance.Add(eTypePool.Missile_3.ToString(), 4);
        instance.Add(eTypePool.Missile_4.ToString(), 4);
        instance.Add(eTypePool.Missile_5.ToString(), 4);
        instance.Add(eTypePool.Shoot_Spark_1.ToString(), 15);
        instance.Add(eTypePool.Shoot_Spark_2.ToString(), 15);
        instance.Add(eTypePool.Shoot_Spark_3.ToString(), 15);
        instance.Add(eTypePool.Shoot_Spark_4.ToString(), 15);

        instance.Add(eTypePool.Ololololololo.ToString(), 0);
     


        instance.Add(eTypePool.Boom_Enemy_Dcr.ToString(), 0);
        instance.Add(eTypePool.Boom_Rocket_Dcr.ToString(), 0);

        instance.Add(eTypePool.RocketSmoke.ToString(), 5);

        instance.Add(eTypePool.Bike_OBS.ToString(), 4);
        instance.Add(eTypePool.Carriage_OBS.ToString(), 3);
        instance.Add(eTypePool.Jeep_OBS.ToString(), 2);
        instance.Add(eTypePool.Passenger_Obs.ToString(), 2);
        instance.Add(eTypePool.Car_5_OBS.ToString(), 1);
        instance.Add(eTypePool.Shoot_Scrap_Dcr.ToString(), 20);
        instance.Add(eTypePool.Health_Booster_Reward.ToString(), 2);
        instance.Add(eTypePool.Rocket_Booster_Reward.ToString(), 2);
        instance.Add(eTypePool.Oil_Booster_Reward.ToString(), 2);
        instance.Add(eTypePool.Wheel_Scrap_Obs.ToString(), 16);
        instance.Add(eTypePool.LowHP_Scrap_Obs.ToString(), 5);
        instance.Add(eTypePool.Box_Scrap_Obs.ToString(), 20);
        instance.Add(eTypePool.Boom_Box_dcr.ToString(), 8);
        instance.Add(eTypePool.Boom_Mine_dcr.ToString(), 6);
        instance.Add(eTypePool.rust1_car_pool.ToString(), 6);

        instance.Add(eTypePool.Granade.ToString(), 0);
        instance.Add(eTypePool.Bomb.ToString(), 8);
        instance.Add(eTypePool.Baggy_Scrap_Obs.ToString(), 3);

        instance.Add(eTypePool.Sleeve.ToString(), 25);

        instance.Add(eTypePool.boom_big_dcr.ToString(), 3);
        instance.Add(eTypePool.boom_boom_dcr.ToString(), 10);
        instance.Add(eTypePool.boom_barrel_dcr.ToString(), 14);
        instance.Add(eTypePool.boom_box_dcr_1.ToString(), 9);

        instance.Add(eTypePool.Health_Booster_On.ToString(), 2);
        instance.Add(eTypePool.Rocket_Booster_On.ToString(), 2);
        instance.Add(eTypePool.Oil_Booster_On.ToString(), 2);
        instance.Add(eTypePool.Car_6_OBS.ToString(), 1);

        instance.Add(eTypePool.Bomb_enemy.ToString(), 6);

         instance.Add(eTypePool.Truck_OBS.ToString(), 1);
         instance.Add(eTypePool.Tank_OBS.ToString(), 2);
         instance.Add(eTypePool.Bullet_shot.ToString(), 20);
         instance.Add(eTypePool.Bullet_shotgun.ToString(), 30);

        instance.Add(eTypePool.Car_7_OBS.ToString(), 1);
        instance.Add(eTypePool.Ram_efc.ToString(), 10);

        instance.Add(eTypePool.boom_missile_dcr.ToString(), 7);
        instance.Add(eTypePool.boom_start_dcr.ToString(), 10);

        instance.Add(eTypePool.Car_8_OBS.ToString(), 1);
        instance.Add(eTypePool.boom_car_dcr.ToString(), 7);
        instance.Add(eTypePool.boom_kamikaze_dcr.ToString(), 3);

        instance.Add(eTypePool.Boom_Mine_Ttutorial_dcr.ToString(), 1);

        instance.Add(eTypePool.Car_9_scrap.ToString(), 1);

        instance.Add(eTypePool.Dump_Explosion_Dcr.ToString(), 1);
        instance.Add(eTypePool.shot_granate_dcr.ToString(), 5);

        

        // Runs after all the Add calls, so the copied list holds every entry registered above.
        instance.CopyToSerializedList();

    }

    /// <summary>
    /// Returns null when no Pool exists in the scene; otherwise the key comes from the StringValue
    /// extension on the enum, not from ToString.
    /// </summary>
    public static GameObject Element(Vector3 position, eTypePool type)
    {
        if (instance == null)
        {
            return null;
        }

        GameObject go = instance.spawnAtPoint(type.StringValue(), position);

        return go;
    }
    /// <summary>
    /// Works like the enum overload but passes the key string on unchanged.
    /// </summary>
    public static GameObject Element(Vector3 position, string type)
    {
        if (instance == null)
        {
            return null;
        }

        GameObject go = instance.spawnAtPoint(type, position);

        return go;
    }
    /// <summary>
    /// Builds the key from the number: type 3 asks for "Missile_3". A null result is logged with
    /// only the number in the message and is still returned.
    /// </summary>
    public static GameObject RocketMissile(int type, Vector3 position)
    {
        if (instance == null)
        {
            return null;
        }

        GameObject go = instance.spawnAtPoint("Missile_" + type.ToString(), position);

        if (go == null)
        {
            Debug.LogError("Pool haven't " + type.ToString() + " type of Missile");
        }

        return go;
    }


    void Start()
    {
        CreatePool(gameObject);
        Initialize();
        ReadFromSerializedList();
    }

    void Initialize()
    {
        // Passing true also collects IInit components on inactive children, and
        // GetComponentsInChildren includes those on this GameObject itself.
        IInit[] c = GetComponentsInChildren<IInit>(true);
        foreach (var v in c)
        {
            v.Initialize();
        }
    }
}
