/*
 * In debug builds, rewrites the IAP product ids of the game config to test ids taken from a
 * Resources asset. Each of the three product kinds goes through ProductReplace with its own copy
 * of the matching test list, so the asset's lists stay whole.
 */
using System.Collections.Generic;
using UnityEngine;
namespace GiftGameSetup
{
    public class GameSetupiOSIAPTestProductManager
    {
        public static void ReplaceToTestProductId(List<GiftGameSetup.GiftIAPProductConfig> origConsumable, List<GiftGameSetup.GiftIAPProductConfig> origNonconsumable, List<GiftGameSetup.GiftIAPProductConfig> origSubscription,bool inDebug)
        {
            // Only a debug build buys with the test products of the config asset.
            if (!inDebug)
            {
                return;
            }
            var testConfig = Resources.Load<GameSetupiOSIAPTestProductConfig>("GameSetupiOSIAPTestProductConfig");
            if (testConfig == null)
            {
                // Without the test asset, the real ids are kept.
                return;
            }
            // ProductReplace uses up the ids it takes, so it gets copies of the asset's lists.
            ProductReplace(origConsumable, CopyOf(testConfig.Consumable));
            ProductReplace(origNonconsumable, CopyOf(testConfig.Nonconsumable));
            ProductReplace(origSubscription, CopyOf(testConfig.Subscription));
        }

        private static List<string> CopyOf(List<string> list)
        {
            // A null list stays null, and ProductReplace then leaves that kind unchanged.
            return list == null ? null : new List<string>(list);
        }

        /// <summary>
        /// Matches each product to a test id by the part after the last dot; failing that, it hands
        /// out a spare test id at random, or else reuses one already given out. Example:
        /// "com.game.coins100" takes "test.coins100" from the pool, while an unmatched product
        /// takes a random leftover id.
        /// </summary>
        private static void ProductReplace(List<GiftGameSetup.GiftIAPProductConfig> origList, List<string> replaceList)
        {
            bool lacklist = (origList == null || replaceList == null);
            if (lacklist)
            {
                return;
            }
            string log = "[ProductReplace] old value: \n";
            foreach (var p in origList)
            {
                string son = string.Format("{0} : {1}\n", p.SKU, p.ProductId);
                log += son;
            }
            Debug.Log(log);

            // Test ids assigned so far in this call, reused at random once the spare ids run out.
            List<string> list1 = new List<string>();
            foreach (GiftGameSetup.GiftIAPProductConfig IAPProductId in origList)
            {
                string[] arry = IAPProductId.ProductId.Split('.');
                var idMates = arry[arry.Length - 1];
                bool find = false;
                foreach (var idpool in replaceList)
                {
                    string[] arry2 = idpool.Split('.');
                    var pool = arry2[arry2.Length - 1];
                    if (idMates == pool)
                    {
                        IAPProductId.ProductId = idpool;
                        list1.Add(idpool);
                        // The loop breaks right after Remove, because enumerating a List after
                        // changing it throws.
                        replaceList.Remove(idpool);
                        find = true;
                        break;
                    }
                }
                if (find)
                {
                    continue;
                }

                // With no exact match, a random spare id is taken and used up. When the pool is
                // empty, a random id that was already assigned is reused. With neither, the real
                // id stays.
                if (replaceList.Count > 0)
                {
                    string randomReplace = replaceList[UnityEngine.Random.Range(0, replaceList.Count)];
                    IAPProductId.ProductId = randomReplace;
                    list1.Add(randomReplace);
                    replaceList.Remove(randomReplace);
                }
                else if (list1.Count > 0)
                {
                    string randomRepeat = list1[UnityEngine.Random.Range(0, list1.Count)];
                    IAPProductId.ProductId = randomRepeat;
                }
            }

            string log2 = "[ProductReplace] new value: \n";
            foreach (var p in origList)
            {
                string son = string.Format("{0} : {1}\n", p.SKU, p.ProductId);
                log2 += son;
            }
            Debug.Log(log2);
        }


    }
}
