using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Select item.
/// </summary>
public class SelectItem : MonoBehaviour
{
    /// <summary>
    /// The select item list.
    /// </summary>
    public SelectItemList selectItemList;

    /// <summary>
    /// The identifier.
    /// </summary>
    public ItemId id;

    /// <summary>
    /// Gets or sets the index.
    /// </summary>
    /// <value>The index.</value>
    public int index { get; set; }

    /// <summary>
    /// The icon.
    /// </summary>
    public Image icon;

    /// <summary>
    /// The amount.
    /// </summary>
    public Text amount;

    /// <summary>
    /// Gets or sets a value indicating whether this instance is in inventory.
    /// </summary>
    /// <value><c>true</c> if this instance is in inventory; otherwise, <c>false</c>.</value>
    public bool IsInInventory { get; set; }

    /// <summary>
    /// Toggles inventory membership. The list is expected to update IsInInventory.
    /// </summary>
    public void OnSelect()
    {
        if (!IsInInventory)
        {
            selectItemList.AddToInventory(index);
        }
        else
        {
            selectItemList.RemoveFromInventory(index);
        }
    }
}
