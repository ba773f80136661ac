/*
 * Runs a chest's lifecycle through ChestState. A movable chest rises by distance on Awake and on
 * CloseChest. OpenChest plays the open trigger or rotates the lid, asks ChestsController for a
 * prize and floats it out, then sets FULL or EMPTY and hides the map mark. Five seconds later the
 * chest sinks and ends DOWN. Bonus calls TakeFromChest when its prize is collected.
 */
using System.Collections;
using UnityEngine;

public class Chest : MonoBehaviour {
	[Header("Chest moving")]
	public bool canMoved = false;
    [Range(0, 10)]
    public float distance;
    [Range(0, 5)]
    public float moveSpeed;

    [Range(30, 90)]
    public float chestLidAngle = 60f;
    public Transform chestLid;
    public GameObject MapMark;

    Animator chestAnimator;
    float angle = 0f;
    public Vector3 startChestLidEuler;
    public Vector3 chestLidEuler;

    Transform selfTransform;
    /// <summary>
    /// A single cached WaitForFixedUpdate serves every fixed-step yield.
    /// </summary>
    YieldInstruction yi = new WaitForFixedUpdate();
    public ChestState state;

    public ChestType type;
    bool hasPrize = false;
	ParticleSystem sparkle;

	void Awake()
	{
		// The sparkle stays stopped until an opened chest holds a prize.
		sparkle = GetComponentInChildren<ParticleSystem>();
		if(sparkle)
		{
			sparkle.Stop(true);
		}

        selfTransform = transform;
        chestAnimator = GetComponentInChildren<Animator>();
        if (chestLid)
        {
            startChestLidEuler = chestLid.localEulerAngles;
        }
        SetMapMark(true);

        if (canMoved && distance > 0 && moveSpeed > 0)
        {
            StartCoroutine(MoveChest(true));
        }
    }

    void SetMapMark(bool isVisible)
    {
        if (MapMark)
        {
            MapMark.SetActive(isVisible);
            // The mark sits 5 below MinimapController's MapHeight, or at 40 when there is no
            // MinimapController.
            if(isVisible)
            MapMark.transform.localPosition = new Vector3(0, MinimapController.Instance ? MinimapController.Instance.MapHeight - 5 : 40, 0);
        }
    }

    public void OpenChest()
    {
        // Only a CLOSE chest opens, so calls made while it OPENS or is FULL, EMPTY or DOWN are
        // ignored.
        if (state == ChestState.CLOSE)
        {
            if(SoundManager.Instance)
            {
                SoundManager.Instance.PlaySound(SoundType.CHEST);
            }
            StartCoroutine(OpenAnimation(true));
        }
    }

    public void CloseChest()
    {
        state = ChestState.CLOSE;
        if (chestAnimator)
        {
            chestAnimator.SetTrigger("close");
        }
        else if (chestLid)
        {
            chestLid.localEulerAngles = startChestLidEuler;
        }
		hasPrize = false;
		if(sparkle)
		{
			sparkle.Stop(true);
		}
        SetMapMark(true);

        if (canMoved && distance > 0 && moveSpeed > 0)
        {
            StartCoroutine(MoveChest(true));
        }
    }

    public void TakeFromChest()
    {
        // Chests that are CLOSE or DOWN stay unchanged.
        if (state == ChestState.FULL || state == ChestState.OPENS)
        {
			if(sparkle)
			{
				sparkle.Stop(true);
			}
            state = ChestState.EMPTY;
            SetMapMark(false);
        }
    }

    IEnumerator OpenAnimation(bool isOpen)
    {
        float dx = 0f;
        state = ChestState.OPENS;
        if (chestAnimator)
        {
            chestAnimator.SetTrigger(isOpen ? "open" : "close");
        }
        else
        {
            if (isOpen)
            {
                angle = 0f;
                // The lid turns 50 degrees per second in fixed steps, scaled per axis by
                // chestLidEuler. A 60 degree lid takes about 1.2 seconds and may overshoot by one
                // step.
                while (angle < chestLidAngle)
                {
                    yield return yi;
                    dx = 50f * Time.fixedDeltaTime;
                    angle += dx;
                    chestLid.Rotate(chestLidEuler * dx);
                }
            }
            else
            {
                while (angle > 0)
                {
                    yield return yi;
                    dx = -50f * Time.fixedDeltaTime;
                    angle += dx;
                    chestLid.Rotate(chestLidEuler * dx);
                }
            }
        }

        // ViewBonus runs synchronously up to its first yield, so CreateChestPrize has already set
        // hasPrize when the next line reads it.
        StartCoroutine(ViewBonus());

        state = hasPrize ? ChestState.FULL : ChestState.EMPTY;
		if(sparkle && hasPrize)
		{
			sparkle.Play(true);
		}
        SetMapMark(false);
    }

    IEnumerator ViewBonus()
    {
        Transform bonus = ChestsController.Instance.CreateChestPrize(this);
        hasPrize = bonus != null;

        if (hasPrize)
        {
            bonus.position = selfTransform.position + selfTransform.up * 0.25f + selfTransform.forward * 0.35f;
            Vector3 endPos = bonus.position + selfTransform.up + selfTransform.forward * 0.5f;
            // Each fixed step closes 2 × fixedDeltaTime of the remaining gap and stops within
            // about 0.32 units of endPos.
            while ((bonus.position - endPos).sqrMagnitude > 0.1f)
            {
                yield return yi;

                // The prize can be collected and destroyed mid-flight.
                if (bonus == null)
                    break;

                bonus.position = Vector3.Lerp(bonus.position, endPos, 2f * Time.fixedDeltaTime);
            }

            // Detaching the prize from any parent keeps it in place when the chest later sinks.
            if (bonus)
                bonus.SetParent(null);
        }
        
        // The 5-second wait runs whether or not there was a prize.
        yield return new WaitForSeconds(5f);

        if (canMoved && distance > 0 && moveSpeed > 0)
        {
            StartCoroutine(MoveChest(false));
        }
    }

    IEnumerator MoveChest(bool isUp)
    {
        float delta;
        float d = distance;
        float sign = isUp ? 1 : -1;
        while (d > 0)
        {
            yield return null;
            delta = moveSpeed * sign * Time.deltaTime;
            // d falls by the frame's step, so the chest travels distance plus at most one step:
            // distance 2 and speed 1 take 2 seconds at any frame rate.
            d += (delta < 0) ? delta : -delta;
            selfTransform.Translate(0, delta, 0);

        }

        // Only the descent sets DOWN. The ascent leaves the state as it was, such as CLOSE after
        // CloseChest.
        if (!isUp)
            state = ChestState.DOWN;
    }
}
