using System;
using System.Globalization;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Model properties.
/// </summary>
public class ModelProperties : MonoBehaviour
{
    /// <summary>
    /// The index of the heart.
    /// </summary>
    public ModelSliderIndex heart;

    /// <summary>
    /// The index of the speed.
    /// </summary>
    public ModelSliderIndex speed;

    /// <summary>
    /// The index of the damage.
    /// </summary>
    public ModelSliderIndex damage;

    private float cHeart;
    private float cSpeed;
    private float cDamage;
    public Image cannon;
    public Text tankName;
    public Text cannonName;
    public ModelPurchaseButton purchaseButton;

    /// <summary>
    /// Sets the model index.
    /// </summary>
    /// <param name="tankModel">Tank model.</param>
    public void SetModelIndex(TankDataModel tankModel)
    {
        cHeart = tankModel.heart;
        cSpeed = tankModel.speed;
        cDamage = tankModel.damage;
        tankName.text = tankModel.name;
        // The name is lowercased then title-cased, e.g. "HEAVY CANNON" becomes "Heavy Cannon".
        cannonName.text = CultureInfo.CurrentCulture.TextInfo.ToTitleCase(LanguageManager.instance.GetStringByKey(tankModel.cannon.ToString().ToLower()).ToLower());
        // Cannon images are indexed by tankId-1, so tankId starts at 1.
        cannon.sprite = ShopController.instance.cannonImg[tankModel.tankId - 1];
        purchaseButton.UpdateButton();
    }

    /// <summary>
    /// Update this instance.
    /// </summary>
    private void Update()
    {
        // Moves each slider 15% of the way toward its target each frame, giving an eased
        // animation.
        heart.slider.value = Mathf.Lerp(heart.slider.value, cHeart, 0.15f);
        speed.slider.value = Mathf.Lerp(speed.slider.value, cSpeed, 0.15f);
        damage.slider.value = Mathf.Lerp(damage.slider.value, cDamage, 0.15f);
    }
}
