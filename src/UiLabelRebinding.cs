/*
 * On Awake, gives the assigned label the UiFont held by InitializationSystem.
 */
using UnityEngine;

public class UiLabelRebinding : MonoBehaviour
{
    public UILabel UiLabel; 

    void Awake()
    {
        UiLabel.trueTypeFont = Singleton<InitializationSystem>.Instance().UiFont;
    }
}
