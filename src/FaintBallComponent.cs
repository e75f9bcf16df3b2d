/*
 * Animates a ball that drops toward a target with bounces and later flies off or vanishes. Drop
 * sets up the state and starts a delayed coroutine, which runs BoundAction and MoveAction side by
 * side. These advance nowPosition on each fixed step, and FixedUpdate copies it to the transform.
 * Clearance and Evaporate stop all running coroutines first. IsActive turns true in Drop and false
 * only when a clearance finishes or the ball evaporates.
 */
using UnityEngine;
using System.Collections;

public class FaintBallComponent : MonoBehaviour
{
    private const float DropActionTime = 0.5f;
    private const float ClearanceActionTime = 0.5f;
    /// <summary>
    /// Downward acceleration in units per second squared, applied once per fixed step.
    /// </summary>
    private const float gravity = 29.41995f;
    private const byte MaxBound = 3;
    /// <summary>
    /// 0.45 seconds; the clearance ends and hides the ball after this share of its travel time.
    /// </summary>
    private const float ClearanceHideTime = ClearanceActionTime*0.9f;

    private GameObject ballEffect;
	private Vector2 xzDirection;
    private Vector3 nowPosition;
    private float movedDistance;
    private float fallSpeed;
	private float dropSpeedPerSecond;
    private Vector3 targetPosition;
    
    public void SetEffectObject(GameObject obj)
    {
        ballEffect = obj;
        ballEffect.transform.SetParentAndReset(transform);
        ballEffect.SetActive(false);
    }

    public bool IsActive
    {
        get;
        private set;
    }

    void FixedUpdate()
    {
        transform.position = nowPosition;
    }

    public void Drop(Vector3 startPosition, Vector3 localTargetPosition, float delayTime)
    {
        transform.position = startPosition;
        targetPosition = startPosition + localTargetPosition;
        nowPosition = startPosition;
        
        Vector3 xzVector = localTargetPosition;
        xzVector.y = 0f;
        // Horizontal distance only. A local target of (3, y, 4) gives 5 units, which makes the
        // speed 10 units per second so that it is covered in DropActionTime.
        movedDistance = xzVector.magnitude;
		dropSpeedPerSecond = movedDistance/DropActionTime;

        xzVector.Normalize();
		xzDirection.x = xzVector.x;
		xzDirection.y = xzVector.z;

        fallSpeed = 0f;

        IsActive = true;
        StartCoroutine(DropAction(delayTime));
    }

    private IEnumerator DropAction(float delayTime)
    {
        yield return new WaitForSeconds(delayTime);

        ballEffect.SetActive(true);

        StartCoroutine(BoundAction());
        StartCoroutine(MoveAction());
    }

    private IEnumerator BoundAction()
	{
		// The counter advances only on a ground hit. Each hit reverses the fall speed and scales
		// it by 0.3, and after three hits the loop ends and height is pinned to 0.
		for (byte bound = 0; bound < MaxBound; )
		{
            fallSpeed -= gravity * Time.fixedDeltaTime;
			nowPosition.y += fallSpeed * Time.fixedDeltaTime;

			if (nowPosition.y < 0)
			{
				fallSpeed = -fallSpeed * 0.3f;
                nowPosition.y = 0;
				bound++;
			}
			yield return new WaitForFixedUpdate();
		}
        nowPosition.y = 0f;
    }

    private IEnumerator MoveAction()
    {
		// The last step can overshoot and leave the remaining distance negative, so x and z are
		// snapped to the target once the loop ends.
		while (0f < movedDistance)
		{
			float moveDistance = dropSpeedPerSecond * Time.fixedDeltaTime;
			movedDistance -= moveDistance;

			Vector2 moveVector = xzDirection*moveDistance;
			nowPosition.x += moveVector.x;
			nowPosition.z += moveVector.y;

			yield return new WaitForFixedUpdate();
		}

        nowPosition.x = targetPosition.x;
        nowPosition.z = targetPosition.z;
    }

    public void Clearance(Vector3 targetPosition)
    {
        StopAllCoroutines();
        StartCoroutine(ClearanceAction(targetPosition));
    }

    private IEnumerator ClearanceAction(Vector3 targetPosition)
    {
        // Speed is set to cover the full distance to the target in ClearanceActionTime, but the
        // loop stops at ClearanceHideTime. With a distance of 10 the speed is 20 per second, so
        // the ball travels about 9 units before it hides.
        Vector3 moveVector = (targetPosition - transform.position);
        float moveSpeedPerSecond = moveVector.magnitude / ClearanceActionTime;
        
        float nowTime = 0f;
        moveVector.Normalize();
        while (nowTime < ClearanceHideTime)
        {
            nowTime += Time.deltaTime;
            nowPosition += (moveVector * (moveSpeedPerSecond * Time.fixedDeltaTime));
            yield return new WaitForFixedUpdate();
        }

        // The ball hides short of the target, and IsActive clears only after that.
        ballEffect.SetActive(false);

        IsActive = false;
    }

    /// <summary>
    /// Hides at once with no movement; coroutines that are still running are stopped here.
    /// </summary>
    public void Evaporate()
    {
        StopAllCoroutines();
        ballEffect.SetActive(false);
        IsActive = false;
    }
}
