/*
 * Plays the Avatar/Intro1 sprites from Resources on a UI Image at FrameRate frames per second,
 * scaled by Speed. The component stays disabled until the sprites load, and Update then shows at
 * most one frame per call. Example: FrameRate 30 gives about 0.033 s per frame, and Speed 2 halves
 * that. After the last frame it restarts at frame 0 if Loop is set, otherwise it disables itself.
 */
using UnityEngine;
using UnityEngine.UI;

public class AvatarAnimator : MonoBehaviour
{
	[SerializeField] private int FrameRate = 30;
	[SerializeField] private bool Loop;
	[SerializeField] private float Speed = 1f;

	private Image img;
	private Sprite[] sprites;

	private float TimePerFrame;
	private float ElapsedTime;
	private int CurrentFrameIndex;

	private void Start()
	{
		img = GetComponent<Image>();
		// Keeps Update from running before the sprites and TimePerFrame exist.
		enabled = false;
		LoadSpriteSheet();
	}

	private void LoadSpriteSheet()
	{
		sprites = Resources.LoadAll<Sprite>("Avatar/Intro1");
		if (sprites != null && sprites.Length > 0)
		{
			TimePerFrame = 1f / FrameRate;
			StartAnimation();
		}
		else
		{
			Debug.LogError("Could not load sprite sheet from resources");
		}
	}
	
	private void StartAnimation()
	{
		enabled = true;
	}

	private void Update()
	{
		ElapsedTime += Speed * Time.deltaTime;
		if (ElapsedTime >= TimePerFrame)
		{
			// Subtracting, rather than zeroing, carries leftover time into the next frame.
			ElapsedTime -= TimePerFrame;
			SetSprite();
			CurrentFrameIndex += 1;

			if (CurrentFrameIndex >= sprites.Length)
			{
				ElapsedTime = 0f;
				if (Loop)
				{
					CurrentFrameIndex = 0;
				}
				else
				{
					enabled = false;
				}
			}
		}
	}

	private void SetSprite()
	{
		if (CurrentFrameIndex >= 0 && CurrentFrameIndex < sprites.Length)
		{
			img.sprite = sprites[CurrentFrameIndex];
		}
	}
}
