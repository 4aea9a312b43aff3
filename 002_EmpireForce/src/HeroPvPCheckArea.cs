/*
 * Drop target that clears a formation position when that position's card is dropped onto it.
 */
using UnityEngine;

public class HeroPvPCheckArea : MonoBehaviour 
{
    private void OnDrop(GameObject goDrag)
    {
        HeroPvPArrange arrange = goDrag.GetComponent<HeroPvPArrange>();
        if (arrange != null)
        {
            arrange.RemoveArrange();
        }
    }
}
