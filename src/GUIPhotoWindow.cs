/*
 * Posts a screenshot with a logo stamped on it to Facebook, along with the text typed into
 * content. SetCapture builds the image from the screen render and the icoTexture sprite, placed
 * where the icon sits over the preview. The share button posts at once when the user is logged in;
 * otherwise it logs in first and posts from the login callback. A successful post shows the
 * success panel, closes the window and logs an analytics event with the car set in SetCapture.
 */
using System.Collections.Generic;
using SA.Common.Pattern;
using Lorvizo.Social;
using UnityEngine;
using UnityEngine.UI;

public class GUIPhotoWindow : MonoBehaviour
{
    public Texture2D newTexture;
    public RenderTexture activeRenderTexture;

    public Button shareButton;
    public Button closeButton;
    public Button CloseSuccesBtn;

    public Button OkSuccesBtn;
    public GameObject goSucces;
    public Image icoTexture;
    public RawImage renderTexture;

    public CustomInputField content;

    private int _currentCar;

    private void Start()
    {
        closeButton.onClick.AddListener(() =>
        {
            gameObject.SetActive(false);

        });
        CloseSuccesBtn.onClick.AddListener(() =>
        {
            goSucces.SetActive(false);

        });
        OkSuccesBtn.onClick.AddListener(() =>
        {
            goSucces.SetActive(false);

        });
        shareButton.onClick.AddListener(() =>
        {

            if (FBLeaderboard.IsUserLoggedIn)
            {
                PostImage();
                return;
            }
            // Removing the handler before adding it keeps a single subscription even if share is
            // pressed several times before login completes.
            FBLeaderboard.LogIn();
            FBLeaderboard.OnUserLoggedIn -= OnUserLoggedIn;
            FBLeaderboard.OnUserLoggedIn += OnUserLoggedIn;
        });
    }

    private void OnEnable()
    {
        // The posting callback is held only while the window is enabled, and the input is cleared
        // each time the window opens.
        SPFacebook.OnPostingCompleteAction += OnCompete;
        content.shouldHideMobileInput = true;
        content.text = string.Empty;
    }

    private void OnDisable()
    {
        SPFacebook.OnPostingCompleteAction -= OnCompete;
    }

    private void OnCompete(FB_PostResult obj)
    {
        if (obj.IsSucceeded)
        {
            goSucces.SetActive(true);
            gameObject.SetActive(false);
            GlobalGame.Instance.LogEvent("Social share", new Dictionary<string, object>
            {
                { "car_id",_currentCar }
            });
        }
    }

    /// <summary>
    /// Unsubscribes itself so that a later login does not post again; a failed login posts nothing.
    /// </summary>
    private void OnUserLoggedIn(bool obj)
    {
        FBLeaderboard.OnUserLoggedIn -= OnUserLoggedIn;

        if (obj)
        {
            PostImage();
        }
    }

    private void PostImage()
    {

        var message = content.text;
        Singleton<SPFacebook>.Instance.PostImage(
             message,
            newTexture
            );
    }


    public void SetCapture(int currentCar)
    {
        icoTexture.gameObject.SetActive(false);

        RectTransform rectOverlay = renderTexture.GetComponent<RectTransform>();
        RectTransform rect = icoTexture.GetComponent<RectTransform>();

        // With centred pivots, this moves the icon's anchored position to its top-left corner and
        // subtracts the preview's bottom-left corner. The result is the icon's offset within the
        // preview.
        Vector3 localPosition = (Vector3)(rect.anchoredPosition - new Vector2((rect.rect.width / 2), -(rect.rect.height / 2))
            -
                                              rectOverlay.anchoredPosition + new Vector2(rectOverlay.rect.width / 2, rectOverlay.rect.height / 2));

        Debug.Log(localPosition + "  " + rectOverlay.rect.width);

        // The previous capture is released; Destroy runs at the frame's end, after the read below.
        Destroy(newTexture);
        newTexture = new Texture2D(renderTexture.texture.width, renderTexture.texture.height, TextureFormat.ARGB32, false);
        // The offset is divided by the preview's size to give fractions, which CombineTextures
        // scales to texture pixels.
        CombineTextures(newTexture, renderTexture.texture as RenderTexture, icoTexture.sprite.texture, new Vector2(localPosition.x / rectOverlay.rect.width, localPosition.y / rectOverlay.rect.height));
        renderTexture.texture = newTexture;

        _currentCar = currentCar;
    }

    private void CombineTextures(Texture2D newTexture, RenderTexture Background, Texture2D Overlay, Vector2 coofs)
    {
        // Each axis scales by its own size difference, so with a 1024x768 capture, a 128-pixel
        // logo and coofs (0.5, 0.5) the logo lands at (448, 320).
        Vector2 coof = new Vector2(coofs.x * (newTexture.width - Overlay.width), coofs.y * (newTexture.height - Overlay.height));

        // ReadPixels copies from the active render texture, so activeRenderTexture is what gets
        // captured rather than the preview's texture. Active is reset to null right after.
        RenderTexture.active = activeRenderTexture;

        newTexture.ReadPixels(new Rect(0, 0, newTexture.width, newTexture.height), 0, 0);
        RenderTexture.active = null;

        newTexture.Apply();

        for (int y = 0; y < Overlay.height; ++y)
        {
            for (int x = 0; x < Overlay.width; ++x)
            {
                // Blends each colour channel as overlay × a + background × (1 − a), so a
                // half-transparent white pixel over black becomes 0.5 grey.
                Color overlayPixel = Overlay.GetPixel(x, y) * Overlay.GetPixel(x, y).a;
                Color newPixel = newTexture.GetPixel((int)(x + coof.x), (int)(y + coof.y)) * (1 - Overlay.GetPixel(x, y).a);


                newTexture.SetPixel((int)(x + coof.x), (int)(y + coof.y), newPixel + overlayPixel);
            }
        }

        newTexture.Apply();
    }
}
