/*
 * Computes GUI rectangles for the start screen: the background fills the screen, and the caption
 * and start images are scaled by Settings.scaleY and centred horizontally. Both are stacked
 * vertically in the screen height minus a bottom banner strip.
 */
using UnityEngine;

public class HUD_StartScreen_Settings : MonoBehaviour {
    public Texture2D backgroundTexture;
    protected Rect backgroundTextureRect;

    public Texture2D captionTexture;
    protected Rect captionRect;

    public Texture2D startTexture;
    protected Rect startRect;

    public bool visible = true;

	private float bannerSize = 50;

	protected void CalculateRects()
	{
		backgroundTextureRect.width = Screen.width;
		backgroundTextureRect.height = Screen.height;

		captionRect = new Rect(0,0,Settings.scaleY(1218.6f),Settings.scaleY(419.4f));
		startRect = new Rect(0,0,Settings.scaleY(510),Settings.scaleY(154));

		// The banner height is taken off the usable height before centring, so the stack is
		// centred above it.
		float vs = Screen.height-bannerSize;
		float stackSize = captionRect.height*0.7f+startRect.height;
		float centerX =Screen.width/2f;
		float centerY =vs/2-stackSize/2;

		captionRect.x = centerX - captionRect.width/2;
		startRect.x = centerX - startRect.width/2;

		captionRect.y = centerY;
		// The stack uses 70% of the caption height, so the button overlaps the caption. At scale
		// 1: stack 293.58+154=447.58, and the button y is centerY+447.58-308 = centerY+139.58.
		startRect.y = centerY + stackSize - startRect.height*2;

	}


}
