using System;
using System.Collections;
using System.Collections.Generic;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class VignettePanelUIController : MonoBehaviour
{
    public void Display()
    {
        gameObject.SetActive(true);
    }
}
