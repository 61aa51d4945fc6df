/*
 * Concrete config asset type with nothing beyond the GameSetupRawConfig fields.
 */
using UnityEngine;
using GiftGameSetup;

public class GameSetupDefaultConfig : GameSetupRawConfig
{
}
