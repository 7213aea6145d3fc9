/*
 * Sets the attached text label to one fixed string, once, on Start.
 */
using UnityEngine;
using UnityEngine.UI;

public class BoxItemUI : MonoBehaviour
{
    [SerializeField] private Text info;

    private void Start()
    {
        refreshUI();
    }

    private void refreshUI()
    {
        info.text = "锁";
    }
}
