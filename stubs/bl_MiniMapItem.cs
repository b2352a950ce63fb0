// Stand-in for the minimap asset's bl_MiniMapItem (a renderer): the item's icon is only a flag and a log line.
using UnityEngine;

public class bl_MiniMapItem : MonoBehaviour
{
    public bool onMap = true;

    /// <summary>Takes the item's icon off the minimap; a second call does nothing.</summary>
    public void DestroyItem(bool immediate)
    {
        if (!onMap) return;
        onMap = false;
        Debug.Log("MiniMap: removed " + gameObject.name);
    }
}
