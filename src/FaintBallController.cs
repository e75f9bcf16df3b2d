/*
 * Pools 30 faint-ball objects under one root, drops up to 10 of them at a time into a jittered
 * formation aimed from a start point toward a target, and later sends every active ball to a point
 * beside a unit's head. MakeFaintBalls must run first, because it loads the prefab, builds the
 * pool and fills the formation offsets and the index list that DropBalls reads. The IsActive flag
 * of each FaintBallComponent is the only ball state read here. Drops skip active balls, and both
 * clearance coroutines poll the flag each frame until no ball is active; the boss one then reports
 * the tired ratio and a heavy-faint flag.
 */
using System.Collections.Generic;
using UnityEngine;
using LANRIVEX.Units;
using LANRIVEX.Task;
using System.Collections;
public class FaintBallController
{
    /// <summary>
    /// One formation holds 10 slots, matching the 10 offsets MakeBallTargetPositions builds. The
    /// pool holds three formations' worth (30 balls), so a later drop can use idle balls while
    /// earlier ones are still active.
    /// </summary>
    static readonly byte LineFaintBallMax = 10;
    static readonly byte FaintBallMax = (byte)(LineFaintBallMax * 3);
    static readonly string faintBallPath = "System/faintBall";
    static readonly float BallSize = 0.5f;
    static readonly float BallSizeHalf = BallSize * 0.5f;
    /// <summary>
    /// World-space offset added to a unit's HEAD node position to get the point that cleared balls
    /// fly to.
    /// </summary>
    static readonly Vector3 FaintIconOffset = new Vector3(-1.2f, -0.7f, 0);
    /// <summary>
    /// If this many balls or more are active when a boss clearance starts, the faint counts as
    /// heavy.
    /// </summary>
    static readonly byte HeavyBlowBallCount = 10;

    List<FaintBallComponent> balls = new List<FaintBallComponent>();
    /// <summary>
    /// Formation slot offsets in a local frame whose +z points from start toward target; each
    /// MakeBallTargetPositions call appends 10.
    /// </summary>
    List<Vector3> offsets = new List<Vector3>(LineFaintBallMax);
    /// <summary>
    /// Permutation of 0..9 that maps drop order to formation slot; DropBalls reshuffles it in place
    /// and it persists between drops.
    /// </summary>
    int[] randomIndexList = new int[LineFaintBallMax];
    GameObject faintBallRoot;

    public void MakeFaintBalls()
    {
        var GMO = GameMainObject.GetInstance();
        faintBallRoot = new GameObject("FaintBalls");
        faintBallRoot.transform.SetParentAndReset(GMO.transform);

        var ballRoot = faintBallRoot.transform;
        GameObject objParent = UnityEngine.Resources.Load(faintBallPath) as GameObject;
        // If the prefab is missing, the pool and offsets stay empty, and DropBalls then finds no
        // balls to drop.
        if (objParent == null) { return; }
        for (int i = 0; i < FaintBallMax; i++)
        {
            GameObject ballObj = new GameObject("faintball" + i.ToString("00"));
            ballObj.transform.SetParentAndReset(ballRoot);
            var component = ballObj.AddComponent<FaintBallComponent>();
            // Each ball gets its own prefab instance, handed to its component.
            var efct = Object.Instantiate(objParent) as GameObject;
            component.SetEffectObject(efct);
            balls.Add(component);
        }

        MakeBallTargetPositions();

        for (int i = 0; i < LineFaintBallMax; i++)
        {
            randomIndexList[i] = i;
        }
    }

    /// <summary>
    /// Builds five rows of two slots. With BallSize 0.5, the rows sit at z = -0.5, -0.25, 0, 0.25
    /// and 0.5. Even rows place their pair at x = ±0.25 and odd rows at x = ±0.75, so narrow and
    /// wide rows alternate.
    /// </summary>
    private void MakeBallTargetPositions()
    {
        var halfBall = BallSizeHalf;
        var BaseX = -BallSize;
        var xOffset1 = BallSize;
        var x1HalfBall = xOffset1 * 0.5f;

        var xOffset2 = BallSize * 3.0f;
        var x2HalfBall = xOffset2 * 0.5f;

        for (int z = 0; z < 5; z++)
        {
            float baseZ = z * halfBall + BaseX;
            if ((z & 1) == 0)
            {
                for (int x = 0; x < 2; x++)
                {
                    Vector3 offset = new Vector3((x * xOffset1) - x1HalfBall, 0, baseZ);
                    offsets.Add(offset);
                }
            }
            else
            {
                for (int x = 0; x < 2; x++)
                {
                    Vector3 offset = new Vector3((x * xOffset2) - x2HalfBall, 0, baseZ);
                    offsets.Add(offset);
                }
            }
        }
    }

    public void OnRelease()
    {
        // Destroying the root also destroys the ball GameObjects parented under it.
        GameObject.Destroy(faintBallRoot);
    }

    public void DropBalls(Vector3 startPosition, Vector3 targetPosition, byte ballCount)
    {
        // A count above 10 is clamped so it never runs past the 10 formation slots or
        // randomIndexList.
        if (ballCount == 0) { return; }
        if (LineFaintBallMax < ballCount)
        {
            ballCount = LineFaintBallMax;
        }
        int i, r, backup;
        // In-place shuffle. The integer Random.Range excludes its max, so r runs from i+1 to 9 and
        // a slot never swaps with itself. The shuffle starts from the previous drop's order, not
        // from 0..9.
        for (i = 0; i < LineFaintBallMax - 1; i++)
        {
            r = Random.Range(i + 1, LineFaintBallMax);
            backup = randomIndexList[i];
            randomIndexList[i] = randomIndexList[r];
            randomIndexList[r] = backup;
        }
        
        // The direction is flattened to the horizontal plane, and its length becomes pushOffset.
        // LookRotation turns local +z onto that direction, so the formation is centred that far
        // out. Example: start (0,0,0) and target (3,5,4) give a length of 5, and the formation is
        // centred at (3,0,4). startPosition is not added to targetPos here; it is passed to Drop
        // separately.
        var temp = targetPosition - startPosition;
        temp.y = 0;

        var pushOffset = new Vector3(0, 0, temp.magnitude);

        temp.Normalize();
        var qu = Quaternion.LookRotation(temp);

        // Per-axis jitter of ±0.15 (0.25 - 0.1) keeps each ball near its slot.
        var range = BallSizeHalf - 0.1f;

        int count = 0;
        float timeOffset = 0;
        foreach (var ball in balls)
        {
            // Active balls are skipped, so if fewer than ballCount balls are idle, fewer are
            // dropped. count advances only for dropped balls, which keeps the randomIndexList
            // index below ballCount.
            if(ball.IsActive) { continue; }

            Vector3 randomOffset = new Vector3(Random.Range(-range, range), 0, Random.Range(-range, range));
            Vector3 targetPos = qu * (offsets[randomIndexList[count]] + randomOffset + pushOffset);

            ball.Drop(startPosition, targetPos, timeOffset);
            ++count;
            // Each further ball starts 0.05 later; for example, the third ball gets 0.1.
            timeOffset += 0.05f;
            if (ballCount <= count) { break; }
        }
    }

    public bool IsDropedBall()
    {
        return balls.Exists(item => { return item.IsActive; });
    }

    public void ClearanceBallForBoss()
    {
        // Does nothing outside boss stages or when the main target has no entry in m_units.
        if (!G.g_stageTask.IsBoss) { return; }
        if (!G.g_stageTask.m_units.ContainsKey(G.g_stageTask.m_mainTarget)) { return; }
        var TargetModel = G.g_stageTask.m_units[G.g_stageTask.m_mainTarget];
        var target = TargetModel.GetNodeTransform(eMODELNODES.HEAD).position + FaintIconOffset;
        var leftTiredRatio = TargetModel.Param.LeftTiredRatio();
        G.dataloadManager.StartCoroutine(ClearanceBallAction(target, leftTiredRatio));
    }

    IEnumerator ClearanceBallAction(Vector3 targetPosition, float leftTiredRatio)
    {
        // Compares the number of orbs currently dropped (active) with the threshold.
        bool isHeavyFaint = HeavyBlowBallCount <= balls.FindAll(item => item.IsActive).Count;
        // The heavy flag is taken before ClearanceBall starts the balls moving. Example: 12 active
        // balls reach the threshold of 10, so the faint is heavy.
        ClearanceBall(targetPosition);
        // Waits frame by frame until no ball is active. It yields at least once even when none
        // were active, then reports the ratio captured when the clearance began.
        var loop = true;
        while (loop)
        {
            loop = false;
            foreach (var ball in balls)
            {
                if (ball.IsActive)
                {
                    loop = true;
                    break;
                }
            }
            yield return null;
        }
        G.g_stageTask.m_enemies.UpdateBossTired(leftTiredRatio, isHeavyFaint);
    }

    public void ClearanceBall(Vector3 targetPosition)
    {
        foreach (var ball in balls)
        {
            if (ball.IsActive)
            {
                ball.Clearance(targetPosition);
            }
        }
    }

    /// <summary>
    /// Acts only on active balls and, unlike ClearanceBall, takes no target.
    /// </summary>
    public void EvaporateBall()
    {
        foreach (var ball in balls)
        {
            if (ball.IsActive)
            {
                ball.Evaporate();
            }
        }
    }

    public void ClearanceBallForArena(byte target)
    {
        // Uses the same guard pattern as the boss path, but for arena stages and a caller-given
        // unit id.
        if (!G.g_stageTask.IsArena) { return; }
        if (!G.g_stageTask.m_units.ContainsKey(target)) { return; }
        var targetBone = G.g_stageTask.m_units[target].GetNodeTransform(eMODELNODES.HEAD);
        var targetPosition = targetBone.position + FaintIconOffset;
        var leftTiredRatio = G.g_stageTask.m_units[target].Param.LeftTiredRatio();
        G.dataloadManager.StartCoroutine(ClearanceBallActionForArena(targetPosition, leftTiredRatio));
    }

    /// <summary>
    /// Runs the same clearance and per-frame wait as the boss coroutine, and finishes once no ball
    /// is active without reporting anything afterwards.
    /// </summary>
    IEnumerator ClearanceBallActionForArena(Vector3 targetPosition, float leftTiredRatio)
    {
        ClearanceBall(targetPosition);
        var loop = true;
        while (loop)
        {
            loop = false;
            foreach (var ball in balls)
            {
                if (ball.IsActive)
                {
                    loop = true;
                    break;
                }
            }
            yield return null;
        }
    }
}
