/*
 * Runs the startup chain. Initialize sets the physics step and loads scenes, localization and
 * fonts, then asset bundles are initialized, then all tables load. Only when the tables finish
 * does it set the target frame rate from the config table and invoke the stored completion
 * callback. Each step starts from the previous step's callback, so the config lookup never runs
 * before TableManager has its data.
 */
using System;
using System.Collections;
using UnityEngine;

namespace DorteRia
{
    public class DorteRiaDK : SingletonForGameObject<DorteRiaDK>
    {
        public const string SDK_VERSION = "1.5.0";

        private Action _onComplete;

        public DorteRiaDK()
        {

        }

        public void Initialize(Action onComplete_)
        {
            Time.fixedDeltaTime = GameConfig.fixedDeltaTime;

            SceneLoader sceneLoader = new SceneLoader();
            sceneLoader.LoadAll();
            sceneLoader = null;

            Singleton<LocalizationManager>.Instance.Initialize();
            SingletonForGameObject<FontManager>.Instance.Initialize();

            // Kept for OnLoadTable, which runs at the end of the callback chain.
            _onComplete = onComplete_;

            InitializeAssetBundles();
        }

        private void InitializeAssetBundles()
        {
            SingletonForGameObject<AssetBundleManager>.Instance.Initialize(OnAssetBundleInitialize);
        }

        private void OnAssetBundleInitialize()
        {
            SingletonForGameObject<TableManager>.Instance.LoadAllData(new TableManager.DelegateLoadComplete(OnLoadTable));
        }

        private void OnLoadTable()
        {
            Application.targetFrameRate = SingletonForGameObject<TableManager>.Instance.GetconfigRow(Table_configRow.TARGET_FRAME).value;
            _onComplete.Invoke();
        }

        public new void StartCoroutine(IEnumerator routine)
        {
            base.StartCoroutine(routine);
        }
    }
}
