using System;
using System.Collections.Generic;
using UnityEngine;

namespace Lorvizo.Audio
{
    /// <summary>
    /// The game's sounds by action. Each action's clips and volumes come from the config at
    /// Resources/Audio/AudioConfig.
    /// </summary>
    public static class Audio
    {
        public enum Action
        {
            None,
            // Music
            InterfaceMusic, GameMusic, MapMusic, GarageMusic, SaloonMusic, SoundBriefingMusic,
            // Screens and buttons
            SoundPreloader, OnButtonClick, OnButtonClickBack, OnBayClickPlus, OnBayClickMinus, OnBuyShop,
            OnShopWindowOpen, SoundShopInterface, OnTransitionWindow, OnSaloonEnter, OnNoiseSaloon, OnGarageEnter,
            OnMapEnter, OnMarkerMap, OnFire, SoundStartButton, SoundTextDial, SoundRewardInSaloon, SoundCamera,
            SoundCoinsAdd, SoundBadBoxClick, OnOpenBox, OnTask, SoundWinGame, SoundFinishTickSum,
            SoundChargesFinishStat, OnFinishWin, OnFinishLose, OnFinishBluePrint,
            // Garage
            SoundClickToMetalCar, SoundMotorGarage, SoundTimeUpgrade, OnStartUpgrade, OnFinishUpgrade,
            OnUpgradeMissile, OnUpgradeArmor, OnUpgradeEngine, OnUpgradeFuel,
            OnChangeCarJeep, OnChangeCarViper, OnChangeCarTank, OnChangeCarBaggy,
            // Race
            OnStartMotor, OnLoopMotor, OnStopMotor, OnSoundRocketStart, OnNowRocket, OnNowHp, OnNowFuel, OnTimer,
            SoundBoosterFuel, OnRamHighthit, OnRamMedHit
        }

        private const string ConfigPath = "Audio/AudioConfig";

        private static Dictionary<Action, AudioAction> _actions;

        private static Dictionary<Action, AudioAction> Actions
        {
            get
            {
                if (_actions == null)
                {
                    _actions = new Dictionary<Action, AudioAction>();
                    AudioConfig config = Resources.Load<AudioConfig>(ConfigPath);
                    if (config == null)
                        Debug.LogError("No audio config at " + ConfigPath);
                    else
                        foreach (AudioAction item in config.actions)
                            _actions[item.action] = item;
                }
                return _actions;
            }
        }

        /// <summary>
        /// The action's config entry, or null for an action the config does not list.
        /// </summary>
        public static AudioAction GetAction(Action action)
        {
            AudioAction item;
            Actions.TryGetValue(action, out item);
            return item;
        }

        public static AudioAction GetAction(string action)
        {
            return GetAction((Action)Enum.Parse(typeof(Action), action));
        }

        /// <summary>
        /// Plays one of the action's clips, as background music when the action is music, and
        /// returns the action, which can stop it.
        /// </summary>
        public static AudioAction PlayAction(Action action, bool loop = false)
        {
            AudioAction item = GetAction(action);
            if (item != null)
                item.Play(loop);
            return item;
        }

        /// <summary>
        /// Plays the action as a 3D sound at the position, heard fully within minDistance and
        /// fading out to maxDistance.
        /// </summary>
        public static AudioAction PlayAction(string action, Vector3 position, float minDistance, float maxDistance)
        {
            AudioAction item = GetAction(action);
            if (item != null)
                item.Play(position, minDistance, maxDistance);
            return item;
        }
    }
}
