/*
 * The menu's achievements button: shows the achievements list once the game services are
 * signed in, and otherwise tries to sign in.
 */
using UnityEngine;

public class AchievementsButtonUIController : MonoBehaviour
{
    private AchievementsManager _achievementsManager;

    private void Awake()
    {
        _achievementsManager = GameObject.Find("Global Controllers").GetComponent<AchievementsManager>();
    }

    public void HandleInputAchievementsButtonClick()
    {
        if (AchievementsManager.IsActivated)
        {
            _achievementsManager.DisplayAchievementsList();
        }
        else
        {
            _achievementsManager.TryAuthenticate();
        }
    }
}
