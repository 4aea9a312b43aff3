/*
 * An EFObjectUI subclass with an empty constructor and no behaviour of its own.
 */
using UnityEngine;

public class TrainingBar : EFObjectUI
{
    public TrainingBar()
    {
    }
}
