/*
 * The boss cell builds an animated body and a segmented HP bar under a grid cell, with one bar
 * chunk per hit point. It spends the hit-point count kept on sbLevelBoss.Instance whenever a drop
 * enters it. Create loads the shared cell prefab and attaches the body and the bar. Only at play
 * time does it fill the bar with chunks and register itself as the level's boss. Each hit while HP
 * is above zero lowers HP, drives the animator, and recolors the body and chunks from the
 * remaining HP fraction. Death handling runs when HP reaches zero.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using System.Xml;

[ExecuteInEditMode]
public class sbBoss : sbCell
{
	public enum BossType
	{
		bossNormal,
	};
	
    /// <summary>
    /// Used as the body's final local position; the static getter exposes it to other code.
    /// </summary>
    private static readonly Vector3 _bossOffset = new Vector3(64, -150);
	public static Vector3 bossOffset { get { return _bossOffset; } }

	/// <summary>
	/// These two offsets are only exposed through getters; nothing in this class reads them.
	/// </summary>
	private readonly Vector3 _bossZoomOffset = new Vector3(64, 0);
	public Vector3 bossZoomOffset { get { return _bossZoomOffset; } }
	private readonly Vector3 _bossSpeedLineFXOffset = new Vector3(64, -50);
	public Vector3 bossSpeedLineFXOffset { get { return _bossSpeedLineFXOffset; } }

	/// <summary>
	/// Places the HP bar below the body, relative to the cell.
	/// </summary>
	private const int hpBarOffsetX = 60;
	private const int hpBarOffsetY = -185;
	
	public BossType bossType;
	
	public sbBubbleParts bossColoredParts { get; private set; }
	public Animator animator { get; private set; }
	private GameObject _hpBar;
	public GameObject hpBar { get { return _hpBar; } }
	public bool HasBossReceivedDamage;
	

	/// <summary>
	/// Added to every chunk's position, so the first chunk starts 87.25 units left of the
	/// template's own x.
	/// </summary>
	private Vector3 hpBarChunkOffset = new Vector3(-87.25f, 1.17f);
	
	/// <summary>
	/// Chunks sit hpSize * 1.075 apart, which leaves a small gap between neighbours.
	/// </summary>
	private float hpChunkPositionOffset = 1.075f;
	private float hpBarScaleOffset = 0.73f;
	
	/// <summary>
	/// Holds one sprite per max hit point in creation order, so index i is the chunk for hit point
	/// i+1; UpdateBossHPBar depends on that order.
	/// </summary>
	private List<UISprite> HpBarNodes = new List<UISprite>();
	
	public bool isBossGrowing;
	
	/// <summary>
	/// Reads the "bossType" attribute and parses it by enum name; an unknown name makes Enum.Parse
	/// throw.
	/// </summary>
	public static sbCell Create(GameObject parent, XmlAttributeCollection cellParams)
	{
		BossType bossType = (BossType)Enum.Parse(typeof(BossType), cellParams.GetNamedItem("bossType").Value);
		return Create(parent, bossType);
	}
	
	public static sbCell Create(GameObject parent, BossType bossType)
	{
		sbBoss boss = (sbBoss)LoadPrefab<sbBoss>(parent, Type.boss);
		boss.bossType = bossType;

		boss.animator = NGUITools.AddChild(boss.gameObject, (GameObject)Resources.Load("Game/BossWorld1")).GetComponent<Animator>();
		boss.animator.transform.localPosition = new Vector3(0, -20, 0);
		// A speed of 0 holds the animator on its current frame.
		boss.animator.speed = 0;
		boss.bossColoredParts = boss.animator.GetComponent<sbBubbleParts>();
		// Hits are tested against the body's 2D collider, not the cell's.
		boss.hitCollider = boss.animator.GetComponent<Collider2D>();
		// This replaces the position set a few lines up, so the body ends at (64, -150).
		boss.animator.transform.localPosition = _bossOffset;
		
		boss._hpBar = NGUITools.AddChild(boss.gameObject, (GameObject)Resources.Load("Game/BossHPBar"));
		boss._hpBar.transform.localPosition = new Vector3(hpBarOffsetX, hpBarOffsetY);
		

		// The bar chunks and the registration need sbLevelBoss.Instance, so in edit mode only the
		// body and the empty bar are built.
		if(Application.isPlaying)
		{
			GameObject template = (GameObject)Resources.Load("Game/BossHpBarTemplate");
			
        	// Each chunk's share of the template width; a width of 200 with 10 max HP gives 20.
        	float hpSize = (float)template.GetComponent<UISprite>().width / sbLevelBoss.Instance.maxBossHitPoints;
        	
        	float chunkScale = (1f / sbLevelBoss.Instance.maxBossHitPoints);
        	// Shrinks each chunk to 1/max of the template width, times 0.73; a scale of 1 with 10
        	// HP gives 0.073.
        	float templateLocalScaleX = template.transform.localScale.x * chunkScale*boss.hpBarScaleOffset;
        	
        	Vector3 newScale = new Vector3(templateLocalScaleX, template.transform.localScale.y);
        	
        	for(int i=0;i<sbLevelBoss.Instance.maxBossHitPoints;i++)
	        {
	        	UISprite node = NGUITools.AddChild(boss._hpBar.gameObject, template).GetComponent<UISprite>();

	        	// For hpSize 20 and i = 3, the chunk sits at template x + 64.5 - 87.25.
	        	float newX = node.transform.localPosition.x + hpSize * i * boss.hpChunkPositionOffset + boss.hpBarChunkOffset.x;
	        	Vector3 newPos = new Vector3(newX, node.transform.localPosition.y + boss.hpBarChunkOffset.y);
	        	
	        	node.transform.localPosition = newPos;
	        	node.transform.localScale = newScale;
	        	
	        	boss.HpBarNodes.Add(node);

		    }
			
			// The boss must be registered before UpdateColor and later hits read shared state
			// through the level.
			sbLevelBoss.Instance.boss = boss;
			boss.UpdateColor();
			boss.UpdateSprite("Init");
		}	
			
		
		return boss;
	}
	
	/// <summary>
	/// A boss keeps its type and any other cell becomes bossNormal; position, name and id are
	/// copied so the copy takes the same grid slot.
	/// </summary>
	public static sbCell Clone (sbCell cell)
	{
		sbCell newCell;
		if (cell.type == sbCell.Type.boss)
		{
			newCell = sbBoss.Create(cell.transform.parent.gameObject, ((sbBoss)cell).bossType);
		}
		else
		{
			newCell = sbBoss.Create(cell.transform.parent.gameObject, BossType.bossNormal);
		}
		
		newCell.transform.localPosition = cell.transform.localPosition;
		newCell.name = cell.name;
		newCell.id = cell.id;
		
		return newCell;
	}
	
	/// <summary>
	/// The trigger is ignored; only the base sprite update runs.
	/// </summary>
	public void UpdateSprite(string trigger)
	{
        base.UpdateSprite();
	}
	
	public override void OnEndOfTurn ()
	{
	}
	
	/// <summary>
	/// Damage applies only while HP remains, but the drop splashes either way. BossHP gets the
	/// remaining fraction, for example 3 of 10 gives 0.3.
	/// </summary>
	public override void OnDropEnter(sbDrop drop)
	{
		if (sbLevelBoss.Instance.bossHitPoints > 0)
		{
			NGUITools.PlaySound( sbSoundManager.Instance.GetRandomAudioClipFromGroup(sbSoundManager.SoundGroup.BOSS_HIT) );
			sbLevelBoss.Instance.bossHitPoints --;
			HasBossReceivedDamage = true;
			animator.SetTrigger("receiveDamage");
			animator.SetFloat("BossHP", (float)sbLevelBoss.Instance.bossHitPoints/sbLevelBoss.Instance.maxBossHitPoints);
			UpdateColor();
			UpdateBossHPBar();
	
			if (sbLevelBoss.Instance.bossHitPoints < 1)
			{
				HandleBossDeath();
			}		
		}
		
		drop.Splash();
	}

	
	/// <summary>
	/// Plays the splash sound, counts the kill in the burst stats and hands the rest to the level.
	/// </summary>
	private void HandleBossDeath()
	{
		NGUITools.PlaySound( sbSoundManager.Instance.GetRandomAudioClipFromGroup(sbSoundManager.SoundGroup.SPLASH) );
        sbGameData.Instance.statsMonsterBurst++;
		sbLevelBoss.Instance.HandleBossDeath();
	}

    /// <summary>
    /// Hides every chunk, then shows the first bossHitPoints of them; with 4 of 10 HP, chunks 0 to
    /// 3 stay visible.
    /// </summary>
    public void UpdateBossHPBar()
    {
		foreach(UISprite node in HpBarNodes)
		{
			node.enabled = false;	
		}

        for (int i = 0; i < sbLevelBoss.Instance.bossHitPoints; i++)
        {
			HpBarNodes[i].enabled = true;
        }
        // UpdateColor runs again here because it colors only enabled chunks.
        UpdateColor();
    }

    private void UpdateColor()
    {
        // The float cast avoids integer division. Above 0.75 gives yellow, 0.25 to 0.75 gives
        // orange (255,165,0), and below 0.25 gives red; 3/10 is orange and 2/10 is red.
        float n = (float)sbLevelBoss.Instance.bossHitPoints / sbLevelBoss.Instance.maxBossHitPoints;

        // If the ratio is NaN (0/0), no branch matches and this transparent black is used.
        Color c = new Color();
        if (n > 0.75f)
        {
            c = Color.yellow;
        }
        else if (n <= 0.75f && n >= 0.25f)
        {
            c = new Color(1, 165 / 255f, 0);
        }
        else if (n < 0.25f)
        {
            c = Color.red;
        }

        // The same color goes to every body part and every visible chunk.
        for (int i = 0; i < bossColoredParts.parts.Length; i++ ) { bossColoredParts.parts[i].color = c; }
		
		foreach ( UISprite node in HpBarNodes )
        {
			if (node.enabled)
			{
        		node.color = c;
			}
		}

    }
}
