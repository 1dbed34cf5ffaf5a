/*
 * Rotates one banner slot among three block kinds on a timer. Initialize builds one block per
 * BlockType. Update accumulates unscaled time while display is wanted and calls Next every
 * UpdateInterval seconds; Next hides the current block, steps cyclically through BlocksToShow,
 * then refreshes and shows the new block. UI controllers register through OnControllerEnable and
 * OnControllerDisable, and together with MasterShow they decide MustShow. Initialize must run
 * before Update, Next or the controller callbacks, since all of them index _blocks.
 */
using System.Collections.Generic;
using GoogleMobileAds.Api;
using GUI.AdBlock;
using Helpers.Modules;
using UnityEngine;

namespace Advertisement
{
    [Module(PrefabPath = "AdMobPlugin")]
    public class AdModule : MonoBehaviour, IModule
    {
        public enum BlockType
        {
            Donater,
            Ad,
            Boomstarter,
        }

        private Dictionary<BlockType, AdBlockBase> _blocks;

        private float _timeElapsed;
        private int _currentIndex;
        private bool _masterShow = true;

        public string AdUnitId = "ca-app-pub-0000000000000000/0000000000";
        public string AdUnitIdIOS = "ca-app-pub-0000000000000000/0000000001";

        public string AdIntersentialUnitId = "ca-app-pub-0000000000000000/0000000002";
        public string AdIntersentialUnitIdIOS = "ca-app-pub-0000000000000000/0000000003";

        public string AdRewardedUnitId = "ca-app-pub-0000000000000000/0000000004";
        public string AdRewardedUnitIdIOS = "ca-app-pub-0000000000000000/0000000005";


        public AdSize AdSize = AdSize.SmartBanner;

        public AdPosition AdPosition = AdPosition.Bottom;

        public float UpdateInterval = 30f;

        /// <summary>
        /// The rotation order may repeat a type, so here the ad fills two of five slots; every
        /// entry needs a matching block in _blocks.
        /// </summary>
        public BlockType[] BlocksToShow = new[]
        {
            BlockType.Donater, BlockType.Ad, BlockType.Ad, BlockType.Donater, BlockType.Boomstarter
        };

        public readonly List<AdBlockController> CurrentControllers = new List<AdBlockController>();

        public bool IsInitialized { get; set; }
        /// <summary>
        /// Display requires both the master switch on and at least one enabled controller.
        /// </summary>
        public bool MustShow => _masterShow && CurrentControllers.Count > 0;

        /// <summary>
        /// Starts at the default enum value, Donater, while _currentIndex is 0, which matches
        /// BlocksToShow[0] as initialised.
        /// </summary>
        public BlockType CurrentBlockType { get; private set; }

        private void Update()
        {
            if (!MustShow)
            {
                // While display is off, only the ad block is hidden, and this repeats each frame;
                // the timer does not advance, so the rotation pauses.
                if (CurrentBlockType == BlockType.Ad)
                {
                    _blocks[CurrentBlockType].Hide();
                }
                return;
            }
            // Unscaled time keeps the rotation running even when Time.timeScale is 0.
            _timeElapsed += Time.unscaledDeltaTime;
            if (_timeElapsed < UpdateInterval)
            {
                return;
            }
            Next();
        }

        public void Next()
        {
            _timeElapsed = 0;
            // Wraps around: with five entries, index 4 goes back to 0.
            _currentIndex = (_currentIndex + 1) % BlocksToShow.Length;

            // The outgoing block is hidden before the type changes, so when the same type follows,
            // as Ad after Ad, it is hidden and then refreshed and shown again.
            _blocks[CurrentBlockType].Hide();
            CurrentBlockType = BlocksToShow[_currentIndex];

            _blocks[CurrentBlockType].Refresh();
            _blocks[CurrentBlockType].Show();
        }

        public void MasterShow(bool needShow)
        {
            _masterShow = needShow;

            if (MustShow)
            {
                _blocks[CurrentBlockType].Show();
            }
            else
            {
                _blocks[CurrentBlockType].Hide();
            }
        }

        public void Initialize()
        {
            _blocks = new Dictionary<BlockType, AdBlockBase>
            {
                {BlockType.Ad, new AdBlockAdmob(this)},
                {BlockType.Donater, new AdBlockDonater(this)},
                {BlockType.Boomstarter, new AdBlockBoomstarter(this)}
            };

            IsInitialized = true;
        }

        public void Dispose()
        {
            foreach (var block in _blocks)
            {
                block.Value.Dispose();
            }
            IsInitialized = false;
        }

        public void OnControllerEnable(AdBlockController adBlockController)
        {
            CurrentControllers.Add(adBlockController);
            if (MustShow)
            {
                _blocks[CurrentBlockType].Show();
            }
        }

        public void OnControllerDisable(AdBlockController adBlockController)
        {
            CurrentControllers.Remove(adBlockController);
            if (!MustShow)
            {
                _blocks[CurrentBlockType].Hide();
            }
        }
    }
}
