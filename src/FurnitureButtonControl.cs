/*
 * Sets up one picker button for either a background or a placeable item and acts on its click.
 * setIt fills the button from a sprite lookup by name and hides it for an empty name. resizeMe
 * recomputes the item sprite's fit later. hitMe either applies the background sprite to the scene
 * and records its name in SceneSaveLoad, or passes the item name to objectPanelControl.
 */
using UnityEngine;
using UnityEngine.UI;

public class FurnitureButtonControl : MonoBehaviour {
    public Text buttonText;
    public Image backgroundImage;
    public Image foregroundImage;
    public string nameIs;
    public bool amBackground;
    public ObjectPanelControl objectPanelControl;

    public void setIt(string nameI, bool isBackground){
        nameIs = nameI;

        // An empty name hides the button and leaves its other state as it was, though nameIs is
        // already cleared.
        if (nameIs == string.Empty)
        {
            gameObject.SetActive(false);
            return;
        }
        gameObject.SetActive(true);

        buttonText.gameObject.SetActive(false);

        amBackground = isBackground;
        if (isBackground)
        {
            backgroundImage.name = nameIs;
            foregroundImage.name = "foregroundImage";

            buttonText.gameObject.SetActive(false);
            
            backgroundImage.sprite = GameControl.instance.resources.GetBackgroundSprite(nameIs);

            backgroundImage.gameObject.SetActive(true);
            foregroundImage.gameObject.SetActive(false);
        }
        else
        {
            backgroundImage.name = "backgroundImage";
            foregroundImage.name = nameIs;

            foregroundImage.gameObject.SetActive(true);

            // With no sprite, the background Image still draws as a plain rectangle.
            backgroundImage.sprite = null;
            foregroundImage.sprite = GameControl.instance.resources.GetSprite(nameIs);

            if (foregroundImage.sprite == null)
            {
                // Falls back to showing the name as text when no item sprite is found.
                buttonText.gameObject.SetActive(true);
                buttonText.text = nameIs;
            }
            else
            {
                buttonText.gameObject.SetActive(false);
            }

            backgroundImage.gameObject.SetActive(true);

            float maxH = 95;
            float maxW = 115;
            float scale = 1f;
            if (foregroundImage.sprite != null)
            {
                float w = foregroundImage.sprite.texture.width;
                float h = foregroundImage.sprite.texture.height;
   

                //Scale would have to match the biggest difference so smaller items aren't so small and bigger items aren't overbearing.
                //We can scale it if it ends up being too small. It's not going to lose fidelity because it's being downscaled with no noticeable pixel loss
                if (w * scale > maxW)
                    scale = maxW / w;
                // Checked against the already-reduced scale so the tighter limit wins: 200x300
                // gives 115/200=0.575, then 300*0.575=172.5 exceeds 95, so 95/300≈0.317, and after
                // the 0.85 margin ≈0.269.
                if (h * scale > maxH)
                    scale = maxH / h;


                // Never enlarges: a 50x40 sprite keeps scale 1, which the 0.85 margin turns into
                // 0.85.
                scale = Mathf.Min(1f, scale);
                scale *= 0.85f;

                // The rect takes the texture's pixel size, and localScale does the shrinking.
                foregroundImage.rectTransform.sizeDelta = new Vector2(w, h);
                foregroundImage.transform.localScale = scale * Vector3.one;
            }
        }
    }

    public void resizeMe()
    {
        // Only foreground items that have a sprite are resized; the steps match setIt's.
        if (amBackground || foregroundImage.sprite == null)
            return;

        float maxH = 95;
        float maxW = 115;
        float scale = 1f;
        float w = foregroundImage.sprite.texture.width;
        float h = foregroundImage.sprite.texture.height;

       

        //Scale would have to match the biggest difference so smaller items aren't so small and bigger items aren't overbearing.
        //We can scale it if it ends up being too small. It's not going to lose fidelity because it's being downscaled with no noticeable pixel loss
        if (w * scale > maxW)
            scale = maxW / w;
        if (h * scale > maxH)
            scale = maxH / h;

        scale = Mathf.Min(1f, scale);
        scale *= 0.85f;

        foregroundImage.rectTransform.sizeDelta = new Vector2(w, h);
        foregroundImage.transform.localScale = scale * Vector3.one;    
    }

    public void hitMe()
    {
        if (amBackground)
        {
            objectPanelControl.bgObject.GetComponent<SpriteRenderer>().sprite = backgroundImage.sprite;
            SceneSaveLoad.instance.background = nameIs;
        }
        else
        {
            objectPanelControl.hitObjectButton(nameIs);
        }
    }
}
