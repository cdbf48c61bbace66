/*
 * Declares the challenge, camera and game-type enums with explicit codes; the Random alias makes
 * Random mean UnityEngine.Random, not System.Random.
 */
using System;
using UnityEngine;
using Random = UnityEngine.Random;

namespace TalroDor.Boing.Challenges
{
    public enum CHALLENGE_TYPE
    {
        GET_X_POINT = 0,
        DONT_MISS_ANY_DIAMONDS = 1,
        MISS_ALL_DIAMONDS = 2,
        NO_PERFECT = 3,
        ONLY_PERFECT = 4,

        /// <summary>
        /// NONE and NORMAL follow the five challenge kinds, taking codes 5 and 6.
        /// </summary>
        NONE = 5,

        NORMAL = 6
    }

    public enum CHALLENGE_CAMERA
    {
        NORMAL = 0,
        CAMERA_INVERT = 1,
        CAMERA_ORTHO = 2,
    }

    public enum GAME_TYPE
    {
        CLASSIC = 0,
        CRAZY_PLATFORM = 1,
        FAST = 2,
        SLOW = 3,
    }

}
