/*
 * The transition between scenes: waits its duration, then loads the next scene.
 */
using System.Collections;
using UnityEngine;

using UnityEngine.SceneManagement;

public class TransitionUIController : MonoBehaviour
{
    [SerializeField] private float _duration = 0.3f;

    public IEnumerator DoWaitTransitionBetweenScenesAndLoadScene(string sceneName)
    {
        yield return new WaitForSeconds(_duration);
        SceneManager.LoadScene(sceneName);
    }
}
