/*
 * Holds the editor settings of one level: its chapter and level number, row counts, bubble
 * allowance, reward, game mode, timer, star scores, boss setup, group colours and starting
 * colours. Editor bubbles read groupColours, numberOfRows and showLivePreview from it and write
 * their settings into gridList.
 */
using UnityEngine;
using System.Collections.Generic;

[ExecuteInEditMode]
public class Grid : MonoBehaviour {
	public enum FitType {Letterbox, FitToScreen};
	public static Grid Instance;

	public BubbleScript presetBubble;
	RectTransform screenSpace;

	public bool editBubbles;

	[Header("-- Chapter Level --")]
	public int ChapterNumber;
	public int LevelNumber;

	Camera cam;
	Vector2 topRight;

	FitType screenFit;
	float widthUnits;
	float heightUnits;

	int bubblesPerRow = 11;
	float bubbleScaler;
	GameObject emptyBubblePrefab;

	Vector2 startPoint;
	LevelManager level;

	[Header("-- Level Settings --")]
	[Tooltip("The total number of rows for this level.")]
	public int numberOfRows = 10;
	[Tooltip("The total number of rows that will always be displayed on screen at any time.")]
	public int rowsOnScreen = 5;
	[Tooltip("Number of bubbles the player starts with.")]
	public int numberOfBubblesAllowed = 15;
	/// <summary>
	/// Limits the inspector value to between 0 and 3.
	/// </summary>
	[Range(0, 3)]
	[Tooltip("This will allow the Boss to move around the LocationBubble per go, based on the radial size. (Just adds a bit of randomness)")]
	public int radialFreedom = 1;

	[Tooltip("If the user completes on 3 stars, what reward will be given?")]
	public GlobalController.Consumables rewardOnComplete;

	[Tooltip("Select a game mode to obey by.")]
	public GeneralScript.GameMode gameMode;

	[Tooltip("If a timer based game is selected, define the clock.")]
	public int secondsToComplete;

	[Space]
	[Tooltip("A good average of the overall score for this game.")]
	public int scoreStar1;
	public int scoreStar2;
	public int scoreStar3;

	[HideInInspector]
	public bool SpecifyBubbleColours;
	[HideInInspector]
	public bool red;
	[HideInInspector]
	public bool blue;
	[HideInInspector]
	public bool green;
	[HideInInspector]
	public bool purple;

	[Header("-- Boss Settings --")]
	public BossController.BossType bossType;
	public int attackFrequency = 1;
	public int maxHitsUntilDeath = 5;
	public List<BossController.BossWeaponSystem> weaponSystem = new List<BossController.BossWeaponSystem>();
	public bool boobyTrap = false;

	[Header("-- Bubble Settings --")]
	[Tooltip("This will actually define the Colours in the level. As shown in the Editor; A = Red, B = Blue, C = Green, D = Pink.")]
	public LevelManager.Level.GroupColours groupColours = new LevelManager.Level.GroupColours();

	[Tooltip("Define what colour bubbles the user starts with.")]
	public List<GeneralScript.Groups> startingColours = new List<GeneralScript.Groups>();

	[Header("-- Editor Settings --")]
	public bool showLivePreview;

	/// <summary>
	/// Indexed [row][column]. Unity does not serialize a list of lists, so this field is neither
	/// saved with the scene nor shown in the inspector.
	/// </summary>
	public List<List<GridItem>> gridList = new List<List<GridItem>>();


}
