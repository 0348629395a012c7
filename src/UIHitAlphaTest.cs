/*
 * On a left-button press, casts a ray from the UI camera through the cursor. Among the hit objects
 * that carry an IHitAlphaTest component, it picks the nearest one whose widget pixel under the hit
 * point is opaque enough, then sends that object OnAlphaHit. To find the pixel, it turns the local
 * hit point into a 0–1 position inside the widget bounds and samples either the sprite's region of
 * its atlas or the UITexture's texture. The static frame stamp lets only the first instance that
 * sees a press do the raycast in that frame.
 */
using UnityEngine;
using System;

[AddComponentMenu("NGUI/AOE/Interaction/Hit Alpha Test")]
[RequireComponent(typeof(UIWidget))]
public class UIHitAlphaTest : MonoBehaviour
{
	private bool pressed;
	private GameObject pressedObj;
	private float distance;
	/// <summary>
	/// Shared by every instance, so the raycast and the notify happen once per frame no matter how
	/// many of these components exist.
	/// </summary>
	private static int lastClickFrame = -1;
	
	/// <summary>
	/// Minimum sampled alpha for a hit to count; with 0.5, pixels less than half opaque are passed
	/// through.
	/// </summary>
	[Range(0.01f, 1)]
	public float threshold = 0.5f;

	void Awake() {
	}

	private void Update()
	{
		if (pressed && Input.GetMouseButtonUp(0))
		{
			pressed = false;
			return;
		}
		
		if (!pressed && Input.GetMouseButtonDown(0))
		{
            // pressed is set before the frame check, so every instance still waits for the release
            // before it reacts to the next press.
            pressed = true;
			if (lastClickFrame == Time.frameCount)
			{
				return;
			}
			lastClickFrame = Time.frameCount;
			
			Vector3 mousePosition = Input.mousePosition;
			Ray ray = UICamera.mainCamera.ScreenPointToRay(mousePosition);
			RaycastHit[] hits = Physics.RaycastAll(ray);
			pressedObj = null;
			distance = float.MaxValue;
			if (hits.Length == 0)
			{
				return;
			}
			
			foreach (RaycastHit hit in hits)
			{
				// Keeps the closest accepted hit; anything farther than the current best can't
				// replace it.
				if (hit.distance > distance)
				{
					continue;
				}
				
				IHitAlphaTest alphaTest = hit.transform.GetComponent(typeof(IHitAlphaTest)) as IHitAlphaTest;
				if (alphaTest == null)
				{
					continue;
				}
				
				Vector3 hitPosition = hit.transform.transform.InverseTransformPoint(hit.point);                
                UIWidget widget = hit.transform.GetComponentInChildren<UIWidget>();
				Type type = widget.GetType();
                
                Texture2D tex2d;
				Bounds bounds = widget.CalculateBounds();
				Vector2 u = Vector2.zero;

				if (type == typeof(UISprite))
				{
                    UISprite sp = widget.GetComponent<UISprite>();

                    Texture texture = sp.atlas.texture;
                    UISpriteData uisd = sp.atlas.GetSprite(sp.spriteName);
                    
                    tex2d = sp.mainTexture as Texture2D;

                    if (bounds.size.x > 0)
                    {
                        u.x = (hitPosition.x - bounds.min.x) / bounds.size.x;
                    }
                    if (bounds.size.y > 0)
                    {
                        u.y = (hitPosition.y - bounds.min.y) / bounds.size.y;
                    }                    
                    Vector2 v = u;
                    v.Scale(new Vector2(uisd.width, uisd.height));
                    // Example: a hit 60% across a sprite 40 pixels wide gives v.x 24, so x is
                    // uisd.x + 24. The y value is flipped from the sprite's top-based atlas offset
                    // to the bottom-up rows that GetPixel uses.
                    Vector2 p = new Vector2(uisd.x + v.x, sp.atlas.texture.height - uisd.y - uisd.height + v.y);
                    Color c = tex2d.GetPixel(Mathf.RoundToInt(p.x), Mathf.RoundToInt(p.y));

                    if (c.a >= threshold)
					{
						pressedObj = hit.transform.gameObject;
						distance = hit.distance;
					}
				}
				else if (type == typeof(UITexture))
				{
                    UITexture uiTexture = widget.GetComponent<UITexture>();

                    tex2d = uiTexture.mainTexture as Texture2D;

					if (bounds.size.x > 0)
					{
						u.x = (hitPosition.x - bounds.min.x) / bounds.size.x;
					}
					if (bounds.size.y > 0)
					{
						u.y = (hitPosition.y - bounds.min.y) / bounds.size.y;
					}
					Vector2 v0 = u;
					v0.Scale(new Vector2(tex2d.width, tex2d.height));
					Color col = tex2d.GetPixel(Mathf.RoundToInt(v0.x), Mathf.RoundToInt(v0.y));
					if (col.a >= threshold)
					{
						pressedObj = hit.transform.gameObject;
						distance = hit.distance;
					}
				}
			}
			
			UICamera.Notify(pressedObj, "OnAlphaHit", null);
		}
	}
}
