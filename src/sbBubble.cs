/*
 * A monster cell grows by one step for each drop that hits it. Once it would pass maxBubbleDrops,
 * it bursts into new drops and resets to size 0. Create builds the animated child, the press and
 * hit colliders and the colors; at play time the first animation trigger is delayed at random.
 * Start counts every bubble with size above zero as a level target. Sizes are kept per turn for
 * undo: OnEndOfTurn shifts the current size into the previous one, and StepBack restores it.
 * Update flies a bubble absorbed by the boss toward it.
 */
using UnityEngine;
using System.Xml;
using System;
using System.Collections;

public class sbBubble : sbCell
{
    /// <summary>
    /// Growth stops at 4; a hit that would exceed it bursts the bubble instead.
    /// </summary>
    public const int maxBubbleDrops = 4;

    public enum BubbleType
    {
        bubbleNormal,
		bubbleDouble,
		bubbleMulti,
        bubbleTarget,
    }

    public enum BubbleState
    {
        normal,
        /// <summary>
        /// While in this state, Update moves, shrinks and spins the creature toward the boss.
        /// </summary>
        killedByBoss
    }

    public BubbleState bubbleState = BubbleState.normal;
    public int bubbleSize;
    public BubbleType bubbleType;
    public Animator animator;
    public sbBubbleParts bubbleParts;
    public Color bubbleColor;

    public float spinSpeed = 800;
    /// <summary>
    /// Added to the boss's world position; the pixel offset (64, -60) is scaled by 0.001812 into
    /// world units.
    /// </summary>
    public Vector3 offset = new Vector3(64, -60) * 0.001812f;
    public float killedByBossTimeStamp = 0.0f;
    public float killedByBossTranslationTime = 1f;

    /// <summary>
    /// Size at the end of the latest turn and of the turn before it, used by StepBack.
    /// </summary>
    private int _currentBubbleSize;
	private int _prevBubbleSize;
	
	public static sbCell Create(GameObject parent, XmlAttributeCollection cellParams)
    {
        BubbleType bubbleType = (BubbleType)Enum.Parse(typeof(BubbleType), cellParams.GetNamedItem("bubbleType").Value);
        int bubbleSize = int.Parse(cellParams.GetNamedItem("bubbleSize").Value);

        return Create(parent, bubbleType, bubbleSize);
    }

    public static sbCell Create(GameObject parent, BubbleType bubbleType, int bubbleSize)
    {
        sbBubble bubble = (sbBubble)LoadPrefab<sbBubble>(parent, Type.bubble);
        bubble.bubbleType = bubbleType;
        bubble.bubbleSize = bubbleSize;

        
        GameObject bubbleGO = NGUITools.AddChild(bubble.gameObject, (GameObject)Resources.Load("Game/Bubble"));
        bubbleGO.transform.localScale = new Vector3(100f, 100f, 1f);
        bubbleGO.transform.localPosition = new Vector3(0, -20, 0);
        bubble.animator = bubbleGO.GetComponent<Animator>();

        // Cell-sized 3D collider that the raycast in sbCell.Update uses to detect presses.
        bubble.gameObject.AddComponent<BoxCollider>().size = new Vector3(sbLevel.cellSize, sbLevel.cellSize, 1);
        bubble.bubbleParts = bubble.animator.GetComponent<sbBubbleParts>();
        // Coloring reads bubbleParts, so it must come after bubbleParts is assigned.
        sbBubbleColor.UpdateColor(bubble);

        if (bubbleType == BubbleType.bubbleTarget)
        {
            NGUITools.AddChild(bubble.gameObject, (GameObject)Resources.Load("Game/Target"));
        }

        // UpdateSprite casts hitCollider to CircleCollider2D, so this assignment must stay a
        // circle collider.
        bubble.hitCollider = bubbleGO.GetComponent<CircleCollider2D>();
        if (Application.isPlaying)
        {
            bubble.StartCoroutine("RandomizeAnim");
        }
        else
        {
            bubble.UpdateSprite("Init");
        }
        return bubble;
    }

    /// <summary>
    /// Waits 0.1 to 1.0 seconds in game levels, so bubbles start their animations out of step; the
    /// editor level waits a fixed 0.1 s.
    /// </summary>
    protected virtual IEnumerator RandomizeAnim()
    {
        if (sbLevel.Instance.levelType != sbLevel.LevelType.editor)
        {
            yield return new WaitForSeconds(UnityEngine.Random.Range(10f, 100f) / 100f );
        }
        else
        {
            yield return new WaitForSeconds(0.1f);
        }

        UpdateSprite("Init");
    }

    /// <summary>
    /// A bubble keeps its type and size; any other cell becomes a size-1 normal bubble in the same
    /// slot, name and id.
    /// </summary>
    public static sbCell Clone(sbCell cell)
    {
        sbCell newCell;
        if (cell.type == Type.bubble)
        {
            sbBubble tmpBubble = (sbBubble)cell;
            newCell = sbBubble.Create(cell.transform.parent.gameObject, tmpBubble.bubbleType, tmpBubble.bubbleSize);
        }
        else
        {
            newCell = sbBubble.Create(cell.transform.parent.gameObject, BubbleType.bubbleNormal, 1);
        }

        newCell.transform.localPosition = cell.transform.localPosition;
        newCell.name = cell.name;
        newCell.id = cell.id;

        return newCell;
    }

    /// <summary>
    /// Any bubble starting with size above zero adds one to both target counts. The previous size
    /// starts at 0.
    /// </summary>
    private void Start()
    {
        _currentBubbleSize = bubbleSize;
        _prevBubbleSize = 0;

        if (_currentBubbleSize > 0)
        {
            sbLevel.Instance.numOfTargets ++;
            sbLevel.Instance.maxNumOfTargets ++;
        }
    }

    public virtual void UpdateSprite(string trigger)
    {
        base.UpdateSprite();

		animator.SetTrigger(trigger);
        animator.SetInteger("Size", bubbleSize);
        animator.SetInteger("Type", (int)bubbleType);
		( (CircleCollider2D) hitCollider).radius = Mathf.Max(15, bubbleSize*15) / 100f;
    }
	
	/// <summary>
	/// With size 3 and incSize 1 the bubble grows to 4; at size 4 the sum 5 exceeds the cap and it
	/// bursts.
	/// </summary>
	public void IncreaseBubbleSize(int incSize = 1)
	{
		if(bubbleSize + incSize <= maxBubbleDrops)
        {
            bubbleSize += incSize;
            NGUITools.PlaySound( sbSoundManager.Instance.GetAudioClip("Monster_Touch_or_Hit_Grow") );
        }
        else
        {
			
			// Only for the last remaining target, outside boss levels and the tutorial. It stores
			// the level color and tints the end-game burst effect with it.
			if(sbLevel.Instance.numOfTargets == 1 && !(sbLevel.Instance is sbLevelBoss) && sbTutorial.Instance == null)
			{
				sbLevel.Instance.currentLevelBubbleColor = bubbleColor;
			
				ParticleSystem[] particleSystems;
				GameObject fxBurst = NGUITools.AddChild(gameObject, Resources.Load<GameObject>("Game/FX-EndGameCreature"));
				particleSystems = fxBurst.GetComponentsInChildren<ParticleSystem>();
				
				foreach(ParticleSystem pSystems in particleSystems)
				{
					pSystems.startColor = bubbleColor;
				}
				
	
				// True when this burst finishes every target in one turn. For example, with 5
				// targets, 4 have already burst this turn, so speed lines and a zoom play;
				// otherwise only the splash sound plays.
				if(sbLevel.Instance.maxNumOfTargets == sbLevel.Instance.currentTurnBurstAmount+1)
				{
					NGUITools.AddChild(gameObject, Resources.Load<GameObject>("Game/FX-endGameSpeedlines"));
					sbLevel.Instance.ZoomInOnCell(transform.localPosition);
				}
				else
				{
					NGUITools.PlaySound( sbSoundManager.Instance.GetRandomAudioClipFromGroup(sbSoundManager.SoundGroup.SPLASH) );
				}
			}
			else
			{
				NGUITools.PlaySound( sbSoundManager.Instance.GetRandomAudioClipFromGroup(sbSoundManager.SoundGroup.SPLASH) );
			}
            // Drops spawn by type. Normal and target bubbles release 4 at 90° steps. Double
            // bubbles release 8 in two waves at 0.2 and 0.4. Multi bubbles release 8 at 45° steps.
            // OnBurst receives the matching count.
            bubbleSize = 0;
            switch (bubbleType)
            {
                case BubbleType.bubbleNormal:
				case BubbleType.bubbleTarget:
					sbLevel.Instance.OnBurst(4, this);
                    for (float angle = 0; angle < 360; angle += 90)
                    {
                        sbDrop.SetDrop(this, angle, 0.2f);
                    }
                    break;
				
       			case BubbleType.bubbleDouble:
					sbLevel.Instance.OnBurst(8, this);
                    for (float angle = 0; angle < 360; angle += 90)
                    {
                        sbDrop.SetDrop(this, angle, 0.2f);
                        sbDrop.SetDrop(this, angle, 0.4f);
                    }
					GameServiceManager.UpdateAchievement("specialKiller", 1);
                    break;

                case BubbleType.bubbleMulti:
					sbLevel.Instance.OnBurst(8, this);
                    for (float angle = 0; angle < 360; angle += 45)
                    {
                        sbDrop.SetDrop(this, angle, 0.2f);
                    }
					GameServiceManager.UpdateAchievement("specialKiller", 1);
                    break;
            }
			
			GameServiceManager.UpdateAchievement("killMonsters", 1);
			sbGameData.Instance.statsMonsterBurst ++;
        }
		
		// The Grow trigger fires after both a growth and a burst.
		UpdateSprite("Grow");
	}
	
	protected override void OnClick()
	{
		base.OnClick();
		
		// Target bubbles, burst bubbles and clicks while the level is busy are ignored.
		if (bubbleType != BubbleType.bubbleTarget && bubbleSize > 0 && sbLevel.Instance.isIdle)
		{
			sbLevel.Instance.OnBubbleClicked(this);
		}
	}

    /// <summary>
    /// If the bubble burst this turn (previous size above 0, now 0), it becomes a target again. For
    /// example, previous 3 and current 0 adds one target and restores size 3.
    /// </summary>
    public void StepBack()
    {
        if (_prevBubbleSize > 0 && bubbleSize == 0)
        {
            sbLevel.Instance.numOfTargets ++;
        }

        if (_currentBubbleSize != _prevBubbleSize)
        {
            _currentBubbleSize = _prevBubbleSize;
            bubbleSize = _prevBubbleSize;
            UpdateSprite("Init");
        }
    }

	/// <summary>
	/// Must run once per turn so that StepBack undoes exactly one turn.
	/// </summary>
	public override void OnEndOfTurn()
	{
		_prevBubbleSize = _currentBubbleSize;
		_currentBubbleSize = bubbleSize;
	}
	
	/// <summary>
	/// A burst bubble lets the drop pass through its cell instead of absorbing it.
	/// </summary>
	public override void OnDropEnter(sbDrop drop)
	{
		if(bubbleSize > 0)
		{
			IncreaseBubbleSize(1);
			drop.Splash();
		}
		else
		{
			drop.SetPosition(id, drop.transform.localPosition);
		}
	}

	/// <summary>
	/// p grows by 1 per second of elapsed time. Each frame lerps from the current position toward
	/// the boss, and Lerp clamps p at 1. The creature also spins at spinSpeed degrees per second.
	/// </summary>
	public override void Update()
	{
		base.Update();

		if (bubbleState == BubbleState.killedByBoss)
		{
			float timeElapsed = Time.time - killedByBossTimeStamp;
			float p = timeElapsed / killedByBossTranslationTime;
			Vector3 destinationPosition = sbLevelBoss.Instance.boss.transform.position + offset;
			animator.transform.position = Vector3.Lerp(animator.transform.position, destinationPosition, p);
			animator.transform.localScale = Vector3.Lerp(animator.transform.localScale, new Vector3(0.1f, 0.1f, animator.transform.localScale.z), p);
			animator.transform.Rotate(0, 0, spinSpeed * Time.deltaTime);
		}
	}

}
