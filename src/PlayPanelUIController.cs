using UnityEngine;

public class PlayPanelUIController : MonoBehaviour
{
}
