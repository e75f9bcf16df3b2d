/*
 * Shows a ring of player models in a GUI view and rotates them between fixed stand positions when
 * the player swipes or presses the left and right buttons. Awake copies the starting transforms of
 * the Characters slots as stand positions and wires the inputs. SetPlayerModel waits until no
 * model is still loading parts, then LinkModels parents the models under their slots and lays them
 * out. Each move goes through MoveIndex, which tweens every slot to its new position, advances
 * CurrentModelIndex and reports the class at the center through OnMove. Swipes are ignored and the
 * buttons stay disabled until linking sets IsModelLinkEnd.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using LANRIVEX;
using LANRIVEX.Tables;
using LANRIVEX.Units;
using UniRx;
using UnityEngine;
using Object = UnityEngine.Object;

public class ChangeSwipeCharacterView : ObservableMonoBehaviour
{

	public enum eMoveType : byte
	{
		Idle,
		Left,
		Right
	}

	[SerializeField] UIButton leftMoveButton;
	[SerializeField] UIButton rightMoveButton;
	[SerializeField] SwipeComponent swipeComponent;

	[SerializeField] List<Transform> Characters = new List<Transform>();
	private List<Transform> CharactersStandpos = new List<Transform>();
	[SerializeField] List<Transform> CharactersModelRoot = new List<Transform>();
	private List<PlayerModel> characterModels = new List<PlayerModel>();

	public int CurrentModelIndex { get; private set; }
	public LANRIVEX.Tables.eCLASS CenterClasscode { get; private set; }
	/// <summary>
	/// Non-Idle values pushed into this property become moves through the throttled subscription in
	/// Awake.
	/// </summary>
	private ReactiveProperty<eMoveType> moveState = new ReactiveProperty<eMoveType>();
	public bool IsModelLinkEnd { get; private set; }
	public Action<LANRIVEX.Tables.eCLASS> OnMove;

	/// <summary>
	/// Chooses which slots glide in MoveIndex: when set, only slots whose move starts or ends at
	/// stand position 0 glide over 0.5 seconds and the rest jump; when clear, every slot glides on
	/// any nonzero move and jumps when diff is 0.
	/// </summary>
	[SerializeField] private bool isBackTeleportMove;
	private GameObject standopsObjects;


	public override void Awake()
	{
		base.Awake();

		CurrentModelIndex = 0;
		// The container must exist before CloneTransformList runs, because each clone is parented
		// to it.
		standopsObjects = new GameObject("StandposObjects");
		standopsObjects.layer = gameObject.layer;
		standopsObjects.transform.SetParentAndReset(transform);

		// Taken before any move, so the stand positions record the initial layout of the
		// Characters slots; MoveIndex later reads only these copies.
		CharactersStandpos = CloneTransformList(Characters);

		moveState.Where(type => type != eMoveType.Idle)
			.ThrottleFirst(TimeSpan.FromSeconds(0.6f))
			.Subscribe(type => Move(type))
			.AddTo(this);

		var onSwipeRight = Observable.FromEvent(
			h => EventDelegate.Add(swipeComponent.onSwipeRight, ()=> h()),
			r => EventDelegate.Remove(swipeComponent.onSwipeRight, () => r()));

		var onSwipeLetf = Observable.FromEvent(
			h => EventDelegate.Add(swipeComponent.onSwipeLeft, () => h()),
			r => EventDelegate.Remove(swipeComponent.onSwipeLeft, () => r()));

		// Swipes count only once models are linked, and at most one move per 0.6 seconds, a little
		// longer than the 0.5 second tween.
		onSwipeRight.Where(_ => IsModelLinkEnd).ThrottleFirst(TimeSpan.FromSeconds(0.6f))
			.Subscribe(_ => Move(eMoveType.Right))
			.AddTo(this);

		onSwipeLetf.Where(_ => IsModelLinkEnd).ThrottleFirst(TimeSpan.FromSeconds(0.6f))
			.Subscribe(_ => Move(eMoveType.Left))
			.AddTo(this);

		// Button clicks call Move directly without throttling; Awake disables the buttons and only
		// LinkModels enables them.
		EventDelegate.Add(leftMoveButton.onClick, () => Move(eMoveType.Left));
		EventDelegate.Add(rightMoveButton.onClick, () => Move(eMoveType.Right));

		SoundTriggerComponent.AddSoundComponent(leftMoveButton.gameObject,
			SoundTriggerComponent.eSoundType.SE_PUSH);
		SoundTriggerComponent.AddSoundComponent(rightMoveButton.gameObject,
			SoundTriggerComponent.eSoundType.SE_PUSH);

		leftMoveButton.isEnabled = false;
		rightMoveButton.isEnabled = false;
	}

	/// <summary>
	/// Copies each transform as a bare marker under the stand-position container: the world
	/// position is kept, the name gets an sp_ prefix and all children are destroyed so only the
	/// pose remains, in the same order as the input.
	/// </summary>
	List<Transform> CloneTransformList(List<Transform> original)
	{
		List<Transform> clone = new List<Transform>(original.Count);
		for (int i = 0; i < original.Count; i++)
		{
			var obj = Object.Instantiate(original[i]);
			obj.parent = standopsObjects.transform;
			obj.name = "sp_" + original[i].name;
			obj.position = original[i].position;
			(obj.gameObject).DestroyAllChildren();
			clone.Add(obj);
		}
		return clone;
	}

	public void SetPlayerModel(List<PlayerModel> models, LANRIVEX.Tables.eCLASS centerClasscode)
	{
		IsModelLinkEnd = false;
		characterModels = models;
		CurrentModelIndex = 0;
		CenterClasscode = centerClasscode;

		// Drives each model's LateUpdate from this view's update stream, reading characterModels
		// at call time.
		UpdateAsObservable().Subscribe(_ =>
		{
			characterModels.ForEach(model => model.LateUpdate());
		}).AddTo(this);

		// Linking starts on the first update in which no model is in PREPARE or REPLACE_PARTS
		// state; with an empty list All is true, so it starts at once.
		UpdateAsObservable().First(_ =>
		{
			return characterModels.All(obj => obj.State != eUNITSTATE.PREPARE
				 && obj.State != eUNITSTATE.REPLACE_PARTS);
		}).Subscribe(_ =>
		{
			StartCoroutine(LinkModels());
		}).AddTo(this);
	}

	/// <summary>
	/// Initialises every model, waits one fixed step, parents each model under a root slot, lays
	/// them out with MoveIndex(0, 0), and after another fixed step enables input.
	/// </summary>
	IEnumerator LinkModels()
	{
		for (int i = 0; i < characterModels.Count; i++)
		{
			CharacterInitialize(characterModels[i]);
		}

		yield return new WaitForFixedUpdate();

		for (int i = 0; i < characterModels.Count; i++)
			characterModels[i].UnitObject.transform.SetParentAndReset(CharactersModelRoot[RepeatIndex(i - ((byte)CenterClasscode) + 1)]);
		// A diff of 0 places every slot on its own stand position without shifting it.
		MoveIndex(0, 0);

		for (int i = 0; i < characterModels.Count; i++)
		{
			characterModels[i].Fighting();
		}
		yield return new WaitForFixedUpdate();

		leftMoveButton.isEnabled = true;
		rightMoveButton.isEnabled = true;
		IsModelLinkEnd = true;
	}

	public void Move(eMoveType type)
	{
		// Right shifts slots by -1; any other type, Idle included, shifts by +1.
		var diff = type == eMoveType.Right ? -1 : 1;
		MoveIndex(CurrentModelIndex, diff);
	}

	/// <summary>
	/// Wraps an index into the stand-position range: with 3 positions, 4 becomes 1 and -1 becomes
	/// -1 % 3 + 3 = 2. The list must be non-empty, since the modulo divides by its count.
	/// </summary>
	private int RepeatIndex(int index)
	{
		var length = CharactersStandpos.Count;
		return index < length
			? (index >= 0 ? index : ((index % length) + length))
			: (index % length);
	}

	/// <summary>
	/// Returns the wrapped position RepeatIndex(i + CurrentModelIndex) for the first slot i whose
	/// model has the given class, or 0 when none does.
	/// </summary>
	int GetPositionIndex(LANRIVEX.Tables.eCLASS classcode)
	{
		for (int i = 0; i < CharactersStandpos.Count; i++)
		{
			var modelIndex = RepeatIndex(i + CurrentModelIndex);
			if (characterModels[i].Param.ClassCode == classcode)
			{
				return modelIndex;
			}
		}
		return 0;
	}

	/// <summary>
	/// Moves each slot from its current stand position, index plus its slot number, to that plus
	/// diff, wrapped; then advances CurrentModelIndex and raises OnMove with the class landing on
	/// the center. With 3 positions, index 0 and diff -1, slots 0, 1, 2 go from positions 0, 1, 2
	/// to 2, 0, 1, and CurrentModelIndex becomes 2.
	/// </summary>
	void MoveIndex(int index, int diff)
	{
		// Reported through OnMove when no slot lands on the center position.
		var centerClasscode = LANRIVEX.Tables.eCLASS.KNIGHT;
		index = RepeatIndex(index);
		var destStandpos = CharactersStandpos.ToArray();
		for (int i = 0; i < CharactersStandpos.Count; i++)
		{
			// 移動先 index
			var afterPosIndex = RepeatIndex(i + index + diff);

			// charactersStandpos index で diff を考慮に入れたもの ( 0 の時は 移動していないため )
			var matchedPosIndex = RepeatIndex(afterPosIndex - diff);
			matchedPosIndex = matchedPosIndex >= 0 ? matchedPosIndex : matchedPosIndex + CharactersStandpos.Count;

			var charaObj = Characters[i].gameObject;

			// The center position is RepeatIndex of the byte value of CenterClasscode minus 1; its
			// class is read from characterModels by slot number, so the model list must be at
			// least as long as the slot list.
			if (afterPosIndex == RepeatIndex((byte)CenterClasscode - 1))
			{
				centerClasscode = characterModels[i].Param.ClassCode;
			}
			bool isMoveTeleport = (isBackTeleportMove && (matchedPosIndex == 0 || afterPosIndex == 0)) ||
			                      (!isBackTeleportMove && diff != 0);
			if (isMoveTeleport)
			{

				// Starts from the slot's current stand position so the 0.5 second tweens below
				// glide from there to the destination.
				charaObj.transform.localPosition = destStandpos[(i + index) % CharactersStandpos.Count].transform.localPosition;
				// localで動かす
				iTween.MoveTo(charaObj, iTween.Hash(
					"position", destStandpos[afterPosIndex].localPosition,
					"time", 0.5f,
					"easetype", iTween.EaseType.easeOutCubic,
					"islocal", true));

				iTween.RotateTo(charaObj, iTween.Hash(
					"rotation", CharactersStandpos[afterPosIndex],
					"time", 0.5f,
					"easetype", iTween.EaseType.easeOutCubic,
					"islocal", true));

				iTween.ScaleTo(charaObj, iTween.Hash(
					"scale", CharactersStandpos[afterPosIndex].localScale,
					"time", 0.5f,
					"easetype", iTween.EaseType.easeOutCubic,
					"islocal", true));
			}
			else
			{
				// Snaps straight to the destination, then runs near-instant tweens to the same
				// values.
				charaObj.transform.localPosition = destStandpos[afterPosIndex].localPosition;
				charaObj.transform.rotation = CharactersStandpos[afterPosIndex].rotation;
				charaObj.transform.localScale = CharactersStandpos[afterPosIndex].localScale;

				iTween.MoveTo(charaObj, iTween.Hash(
					"position", destStandpos[afterPosIndex].localPosition,
					"time", 0.01f,
					"easetype", iTween.EaseType.easeOutCubic,
					"islocal", true));

				iTween.RotateTo(charaObj, iTween.Hash(
					"rotation", CharactersStandpos[afterPosIndex],
					"time", 0.01f,
					"easetype", iTween.EaseType.easeOutCubic,
					"islocal", true));

				iTween.ScaleTo(charaObj, iTween.Hash(
					"scale", CharactersStandpos[afterPosIndex].localScale,
					"time", 0.01f,
					"easetype", iTween.EaseType.easeOutCubic,
					"islocal", true));
			}
		}
		CurrentModelIndex += diff;
		// Wrapping keeps the index inside the stand-position range after a step past either end.
		CurrentModelIndex = RepeatIndex(CurrentModelIndex);
		if(OnMove!=null)OnMove(centerClasscode);
	}


	/// <summary>
	/// Shows the model, moves every transform in its hierarchy to the layer named GUI, sets the
	/// idle motion and calls Fighting.
	/// </summary>
	public void CharacterInitialize(PlayerModel model)
	{
		model.Show();
		model.UnitObject.layer = LayerMask.NameToLayer("GUI");
		Transform[] children = model.UnitObject.transform.GetComponentsInChildren<Transform>();
		foreach (var childTransform in children)
			childTransform.gameObject.layer = LayerMask.NameToLayer("GUI");

		model.SetIdleMotion(eUNITMOTION.IDLE);
		model.Fighting();
	}

	/// <summary>
	/// Moves right like a swipe would, but without the link check or throttle applied to the swipe
	/// streams.
	/// </summary>
	void OnSwipeRight()
	{
		Move(eMoveType.Right);
	}

	void OnSwipeLeft()
	{
		Move(eMoveType.Left);
	}

}
