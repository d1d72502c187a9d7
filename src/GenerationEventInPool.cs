using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Генерил обьектов при некоторых событиях при помощи пула
/// </summary>
public class GenerationEventInPool : MonoBehaviour {

    /// <summary>
    /// Делегат на генерацию
    /// </summary>
   public static System.Action<GenerationEventInPool> GenerateDelegate;

   /// <summary>
   /// Номер ресурса из пула
   /// </summary>
   public int NumberRes = 0;
    /// <summary>
    /// Категория Пула
    /// </summary>
   public Pool.eTypePool TypeOnPool;

   /// <summary>
   /// Дополнительные категории Пула
   /// </summary>
   public Pool.eTypePool[] AdditivePoolObjs;

   /// <summary>
   /// Точка для спавна
   /// </summary>
    public Vector3 SpamPoint;

    /// <summary>
    /// Хранилка обьекта в пуле
    /// </summary>
   public GameObject ObjectInPool;

   /// <summary>
   /// Генерация при включении
   /// </summary>
   public bool OnEnables = false;

   /// <summary>
   /// Генерация при коллизии
   /// </summary>
   public bool OnCollision = false;

   /// <summary>
   /// Генерация при колизии
   /// </summary>
   public bool OnTriggers = false;

   /// <summary>
   /// Генерация при выключении
   /// </summary>
   public bool OnDissables = false;

   public GameObject _readGameObject;

   /// <summary>
   /// Синхронизировать вращение
   /// </summary>
   public bool syncRotation = false;

    private string _typeOnPool = null;
    private List<string> _poolTypes = new List<string>();
    private void Awake()
    {
        // The main category is always first, followed by the extra ones; each gets the same chance
        // in Generate.
        _poolTypes.Add( HelpersExtensions.StringValue(TypeOnPool));
        
        foreach (Pool.eTypePool eps in AdditivePoolObjs)
        {
            _poolTypes.Add(HelpersExtensions.StringValue(eps));
        }
    }

    /// <summary>
    /// Сработал триггер
    /// </summary>
    /// <param name="c"></param>
    private void OnTriggerEnter(Collider c)
    {
        if (OnTriggers)
        {
            GenerRequest();
        }
    }

    /// <summary>
    /// Сработал триггер
    /// </summary>
    /// <param name="c"></param>
    private void OnCollisionEnter(Collision c)
    {
        if (OnCollision)
        {
            GenerRequest();
        }
    }

    /// <summary>
    /// Включение
    /// </summary>
    void OnEnable()
    {
        if (OnEnables)
        {
            GenerRequest();
        }
    }

    /// <summary>
    /// Выключение
    /// </summary>
    void OnDisable()
    {
        if (OnDissables)
        {
            GenerRequest();
        }
    }

    public void GenerRequest()
    {
        // Nothing is spawned unless a handler is subscribed; the handler decides whether to call
        // Generate.
        if (GenerateDelegate != null)
        {
            GenerateDelegate(this);
        }
    }

    /// <summary>
    /// Содание обьекта из пула
    /// </summary>
    public void Generate()
    {
        // Pool access is skipped outside play mode.
        if (!Application.isPlaying)
            return;

        // The spawn point is offset in world space, not rotated with this object.
        _readGameObject = Pool.Element(transform.position + SpamPoint, _poolTypes[UnityEngine.Random.Range(0, _poolTypes.Count)]);
        if(syncRotation && _readGameObject!= null)
        {
            _readGameObject.transform.rotation = transform.rotation; 
        }
        
    }
}
