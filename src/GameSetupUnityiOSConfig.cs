/*
 * Empty GameSetupRawConfig subtype; all its settings come from the base.
 */
using UnityEngine;
using GiftGameSetup;

public class GameSetupUnityiOSConfig : GameSetupRawConfig
{
}
