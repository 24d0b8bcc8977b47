/*
 * Declares a MonoBehaviour with no fields or methods.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;
using pelviria;

public class MiniGames : MonoBehaviour
{


}
