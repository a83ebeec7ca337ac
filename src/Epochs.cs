/*
 * Story-param keys that mark each epoch; GameDataUpdater seeds them at 0, and the epoch list shows
 * those above 0.
 */
using UnityEngine;

public class Epochs : MonoBehaviour
{
   public const string EPOCH0 = "eCassie on Street";
    public const string EPOCH1 = "eDying Tree";
    public const string EPOCH2 = "eCatastrophe";
    public const string EPOCH3 = "eCasse at Terminal";
    public const string EPOCH4 = "eOn The Rooftop";
    public const string EPOCH5 = "5";
    public const string EPOCH6 = "6";
}
