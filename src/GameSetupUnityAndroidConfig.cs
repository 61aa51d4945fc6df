/*
 * GameSetupRawConfig subtype with no members of its own.
 */
using UnityEngine;
using GiftGameSetup;

public class GameSetupUnityAndroidConfig : GameSetupRawConfig
{
}
