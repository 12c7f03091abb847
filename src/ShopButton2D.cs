/*
 * Drives one shop entry for a skin. It shows the skin on the preview's sprite renderers, fills the
 * stat bars, sets the price or equip label, and buys or equips when BuyOrEquip is called.
 * Ownership and the selected skin come from PlayerSaveData, plus the unlock-everything purchase in
 * play mode. OnEnable refreshes the display, LateUpdate re-applies the skin every frame, and
 * OnValidate runs both in the editor.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;

public class ShopButton2D : MonoBehaviour
{

    public Skin2DWithEffect skin2D;
    public string shopItemID;

    [SerializeField]
    Image speedFill;
    [SerializeField]
    Image damageFill;
    [SerializeField]
    Image cookieFill;
    [SerializeField]
    Transform preview;
    [SerializeField]
    Button panel;
    Sprite panelDefaultSprite;
    [SerializeField]
    Sprite facebookSprite;
    [SerializeField]
    Sprite seedSprite;
    [SerializeField]
    Image textIcon;
    [SerializeField]
    LocalizedText price;
    [SerializeField]
    LocalizedItem equipText;
    [SerializeField]
    LocalizedItem moneyText;

    /// <summary>
    /// Collected once on the first LateUpdate, inactive children included, so renderers added to
    /// the preview later are not skinned.
    /// </summary>
    SpriteRenderer[] m_renderers;

    void LateUpdate()
    {
        if (m_renderers == null)
        {
            m_renderers = preview.GetComponentsInChildren<SpriteRenderer>(true);
        }

        if (skin2D == null)
        {
            Debug.LogError("Shop Button does not have a skin.", this);
        }
        else if (skin2D.skin == null)
        {
            Debug.LogError("Skin has null parameter.", skin2D);
        }
        else
        {
            skin2D.skin.Apply(m_renderers);
        }
    }
    public void OnValidate()
    {
        try
        {
            // Any exception from either call is swallowed, so editor validation never throws.
            OnEnable();
            LateUpdate();
        }
        catch { }
    }

    /// <summary>
    /// Names of preview animator states; one is picked at random for each button.
    /// </summary>
    string[] stateNames = new string[]
    {
        "Idle",
        "StartFire",
        "Aim 0",
        "Aim 0 0",
        "Fire",
        "Walk",
        "Walk 0"
    };

    IEnumerator InitializeRandomStartPoint()
    {
        // The animator is driven only after the frame ends, not during OnEnable.
        yield return new WaitForEndOfFrame();
        Animator animator = preview.GetComponent<Animator>();

        // A random state and a normalized start time between 0 and 1 keep the preview animations
        // of different buttons out of step.
        int animHash = Animator.StringToHash(stateNames[Random.Range(0, stateNames.Length)]);
        float animShift = Random.Range(0f, 100f) * 0.01f;
        animator.Play(animHash, 0, animShift);

        if (skin2D != null)
        {
            textIcon.sprite = skin2D.buyMode == Skin2DWithEffect.BuyMode.SoftCurrency ? seedSprite : facebookSprite;
        }
    }

    void InvalidateSkin(bool resetAnimations = false)
    {
        // Inactive objects return early, because the coroutine started below cannot run on them.
        if (!gameObject.activeInHierarchy)
        {
            return;
        }
        if (skin2D != null)
        {
            if (price != null)
            {
                // price is an int, so this rounding to hundredths leaves whole prices unchanged;
                // for example, 250 stays 250.
                price.formatArguments = new object[] { Mathf.Round(skin2D.price * 100) / 100 };
            }
            if (preview != null)
            {
                SpriteRenderer[] renderers = preview.GetComponentsInChildren<SpriteRenderer>(true);
                skin2D.skin.Apply(renderers);
                if (resetAnimations)
                {
                    StartCoroutine(InitializeRandomStartPoint());
                }

            }
            if (speedFill != null)
            {
                // Stat values on the asset run from 0 to 5, so dividing by 5 gives a fill from 0
                // to 1; for example, 3 gives 0.6.
                speedFill.fillAmount = skin2D.speedFill / 5f;
            }
            if (damageFill != null)
            {
                damageFill.fillAmount = skin2D.damageFill / 5f;
            }
            if (cookieFill != null)
            {
                cookieFill.fillAmount = skin2D.hitsFill / 5f;
            }
            textIcon.sprite = skin2D.buyMode == Skin2DWithEffect.BuyMode.SoftCurrency ? seedSprite : facebookSprite;
            // VisitFacebook entries carry no price, so the label is hidden for them.
            bool priceActive = skin2D.buyMode != Skin2DWithEffect.BuyMode.VisitFacebook;
            price.gameObject.SetActive(priceActive);
        }
    }

    void Start()
    {
    }

    void OnEnable()
    {
        InvalidateSkin(true);
        PlayerSaveData saveData = PlayerSaveData.instance;
        if (panelDefaultSprite == null)
        {
            // Captured on first enable, before any pressed sprite is swapped in, so it can be
            // restored when another skin is selected.
            panelDefaultSprite = panel.image.sprite;
        }

        IAPShopping iapShopping = IAPShopping.instance;
        bool unlockEverything = false;
        if (Application.isPlaying)
        {
            // The purchase is queried only in play mode, so editor validation never asks about it.
            unlockEverything = iapShopping.Owned(IAPShopping.IAPUnlockEverything);
        }
        // isFree already covers owned skins, so the branch below is taken for owned, default,
        // unlocked or zero-priced skins.
        bool skinOwned = saveData.boughtItemIds.Contains(shopItemID) || shopItemID == "Default" || unlockEverything;
        bool isFree = skin2D.price <= 0 || skinOwned;
        if (saveData.boughtItemIds.Contains(shopItemID) || unlockEverything || isFree)
        {
            price.localizedItem = equipText;
            price.formatArguments = null;
            textIcon.gameObject.SetActive(false);
            // The equipped skin hides its label and shows the panel's pressed sprite.
            if (saveData.currentSelectedSkin == shopItemID)
            {
                price.gameObject.SetActive(false);
                panel.image.sprite = panel.spriteState.pressedSprite;
            }
            else
            {
                panel.image.sprite = panelDefaultSprite;
            }
        }
        else
        {
            // Replaces the rounded arguments that InvalidateSkin just set with the raw price.
            price.localizedItem = moneyText;
            price.formatArguments = new object[] { skin2D.price };
            textIcon.gameObject.SetActive(true);
        }
    }

    public void BuyOrEquip()
    {
        PlayerSaveData saveData = PlayerSaveData.instance;
        bool unlockEverything = false;
        if (Application.isPlaying)
        {
            unlockEverything = IAPShopping.instance.Owned(IAPShopping.IAPUnlockEverything);
        }
        bool skinOwned = saveData.boughtItemIds.Contains(shopItemID) || shopItemID == "Default" || unlockEverything;
        bool isFree = skin2D.price <= 0 || skinOwned;
        if (saveData.boughtItemIds.Contains(shopItemID) || unlockEverything || isFree)
        {
            saveData.currentSelectedSkin = shopItemID;
            saveData.SaveGame();
            // Resets every shop button under the same Canvas, inactive ones included, before
            // marking this one as selected.
            ShopButton2D[] allButtons = GetComponentInParent<Canvas>().GetComponentsInChildren<ShopButton2D>(true);
            if (allButtons != null)
            {
                for (int i = 0; i < allButtons.Length; i++)
                {
                    allButtons[i].price.gameObject.SetActive(true);
                    allButtons[i].panel.image.sprite = allButtons[i].panelDefaultSprite;
                }
            }
            panel.image.sprite = panel.spriteState.pressedSprite;
            price.gameObject.SetActive(false);
        }
        else if ((saveData.currency >= skin2D.price) || skin2D.buyMode == Skin2DWithEffect.BuyMode.VisitFacebook)
        {
            // A purchase needs currency of at least the price, so 150 against a price of 150 buys,
            // while 100 does nothing. VisitFacebook skins skip that check, cost nothing and open
            // an external page instead. Buying does not equip; a later press takes the branch
            // above.
            saveData.boughtItemIds.Add(this.shopItemID);
            if (skin2D.buyMode == Skin2DWithEffect.BuyMode.SoftCurrency)
            {
                saveData.currency -= (int)skin2D.price;
            }
            saveData.SaveGame();

            price.localizedItem = equipText;
            price.formatArguments = null;
            textIcon.gameObject.SetActive(false);
            if (skin2D.buyMode == Skin2DWithEffect.BuyMode.VisitFacebook)
            {
                Application.OpenURL("https://www.facebook.com/ExampleGameStudio");
            }
        } 
    }
}
