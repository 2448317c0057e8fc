using UnityEngine;
using UnityEngine.UI;
using TMPro;
using Framework.Localization;
using GridBasedRunner;

/// <summary>
/// Holds one leaderboard row's background objects and its rank, name and score text fields, filled
/// by LeaderboardScreen.
/// </summary>
public class LeaderboardSection : MonoBehaviour
{
    public GameObject userBackground;
    public GameObject oddBackground;
    public TextMeshProUGUI score;
    public TextMeshProUGUI userName;
    public TextMeshProUGUI rank;
}
