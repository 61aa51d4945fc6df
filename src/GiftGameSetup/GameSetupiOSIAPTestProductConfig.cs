/*
 * Asset listing test product ids for each purchase kind, loaded from Resources by the test product
 * manager.
 */
using System.Collections.Generic;
using UnityEngine;
namespace GiftGameSetup
{

    [CreateAssetMenu]
    public class GameSetupiOSIAPTestProductConfig : ScriptableObject
    {
        public List<string> Consumable;
        public List<string> Nonconsumable;
        public List<string> Subscription;
    }
}
