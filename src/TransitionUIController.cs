using System;
using System.Collections;
using System.Collections.Generic;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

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
