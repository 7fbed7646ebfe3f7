using System;
using System.Collections;
using System.Collections.Generic;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class TutorialMaskUIController : MonoBehaviour
{
    public void Show()
    {
        gameObject.SetActive(true);
    }

    public IEnumerator DoShow(float delay)
    {
        yield return new WaitForSeconds(delay);
        Show();
    }

    public void Hide(float duration)
    {
        gameObject.SetActive(false);
    }
}
