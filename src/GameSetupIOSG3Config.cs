/*
 * Another GameSetupRawConfig subtype that adds no fields or behaviour.
 */
using UnityEngine;
using GiftGameSetup;

public class GameSetupIOSG3Config : GameSetupRawConfig
{

}
