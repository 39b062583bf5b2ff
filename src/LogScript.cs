/*
 * Declares an empty MonoBehaviour with no fields or methods.
 */
using UnityEngine;

using GameAnalyticsSDK;

public class LogScript : MonoBehaviour
{

}
