using UnityEngine;

/// <summary>
/// Suction tool: catches the nearest suction point in its radius, shakes it for ShakeEffectTime,
/// then pulls it toward the tool until within DistanceToAbsorb.
/// </summary>
public class ToolSuction : Tool
{

#region members
	[HideInInspector]
	public float RadiusOfEffect = 1.0f;
	[HideInInspector]
	public float ShakeEffectTime = 0.7f;
	[HideInInspector]
	public float ShakeEffectSpeed = 2.0f;
	[HideInInspector]
	public float ShakeEffectDistance = 0.1f;
	[HideInInspector]
	public float AbsorptionSpeedInfection = 5.0f;
	[HideInInspector]
	public float AbsorptionSpeedFat = 5.0f;
	[HideInInspector]
	public float DistanceToAbsorb = 5.0f;
	/// <summary>
	/// Non-null while a point is held; CheckForGestureSuccess uses it to decide between search and
	/// absorption.
	/// </summary>
	private Transform _woundTransform;

	// Shake effect on the wound transform
	private float _shakeOrigin;
	private bool _doShakeMovement = false;
	private float _shakeTimeElapsed = 0;
	private float _absorptionSpeed;
	private int _suctionPointLayerMask = -1;
#endregion


#region public methods
	protected override void OnAwake()
	{
		// Cache things
		int suctionPointLayer = LayerMask.NameToLayer("SuctionPoint");
		_suctionPointLayerMask = 1 << suctionPointLayer;	
	}

	void OnDisable()
	{
		GameLogic.onGameUpdate -= CheckForSlideGestureUpdate;
	}

	public override void OnEquipped()
	{
		base.OnEquipped();
		// Start checking for input
		GameLogic.onGameUpdate += CheckForSlideGestureUpdate;
	}

	public override void OnUnequipped()
	{
		base.OnUnequipped();
		GameLogic.onGameUpdate -= CheckForSlideGestureUpdate;

		_woundTransform = null;
		_woundBeingHealed = null;
	}

	// returns closest wound in suction area
	private Wound CheckForClosestWoundInArea()
	{
		_woundTransform = null;
		// OverlapCircle returns one collider in the area, not necessarily the nearest.
		Collider2D closestCollider2D = Physics2D.OverlapCircle( _cachedTransform.position, RadiusOfEffect, _suctionPointLayerMask );

		if(closestCollider2D != null)
		{
			_woundTransform = closestCollider2D.transform;
			_woundBeingHealed = closestCollider2D.GetComponentInParent<Wound>();
			
			return _woundBeingHealed;
		}

		return null;
	}

	protected override void CheckForGestureSuccess()
	{
		ToggleToolActiveEffect(true);

		if(_woundTransform == null)
		{
			Wound wound = CheckForClosestWoundInArea();

			if(wound != null && CanHealWound(wound))
			{
				_timeUntilDamage = secondsToInflictDamage;

				// Shake is around the wound's height at catch time, so it stays put vertically.
				_shakeOrigin = _woundTransform.position.y;
				_doShakeMovement = true;
				_shakeTimeElapsed = 0;
			}
			else
			{
				// The suction point is NOT over a wound or the tool is not suitable for the selected wound - inflict damage if time has passed
				_woundTransform = null;
				CheckForDamage();
			}
		}
		else
		{
			// Follow the gesture (continue healing)
			UpdateHealWoundProgress();
		}
	}

	protected override bool CanHealWound(Wound woundToHeal)
	{
		// Check which wounds it can heal case by case (layer, bodypart and tool type all must match)
		if (woundToHeal.woundType == WoundTypeId.WoundMedOpenInfected
			|| woundToHeal.woundType == WoundTypeId.WoundSmallOpenSwollenInfected
			|| woundToHeal.woundType == WoundTypeId.Fat)
		{
			return true;
		}

		return false;
	}

	private void UpdateHealWoundProgress()
	{
		base.UpdateHealWoundProgress();	

		// start moving wound to... foward the press point (using the shake effect for the first half of a second)
		if(_doShakeMovement)
		{
			// Shake effect on wound object
			// Taking the mobile device point of view, the shake has to be vertically		
			float shakeY = PingPongShake(_shakeTimeElapsed * ShakeEffectSpeed, _shakeOrigin, _shakeOrigin + ShakeEffectDistance);
			_woundTransform.position = new Vector3(_woundTransform.position.x, shakeY, _woundTransform.position.z);
			_shakeTimeElapsed += Time.deltaTime;

			if(_shakeTimeElapsed >= ShakeEffectTime)
			{
					_doShakeMovement = false;

					// Absorption speed is chosen once the shake ends and kept for the rest of the
					// pull.
					if(_woundBeingHealed.woundType == WoundTypeId.Fat)
					{
						_absorptionSpeed = AbsorptionSpeedFat;
					}
					else
					{
						_absorptionSpeed = AbsorptionSpeedInfection;
					}
			}
		}
		else
		{
			// start healing/absorption
			float step = _absorptionSpeed * Time.deltaTime;
			Vector3 current = _woundTransform.position;
			Vector3 target = _cachedTransform.position;
			_woundTransform.position = Vector3.Lerp(current, target, step);

			// Distance is taken before the move, from the previous frame's position.
			float distance = Vector3.Distance(current, target);

			if(distance < DistanceToAbsorb )
			{
				_woundBeingHealed.OnPartHealed(this, _woundTransform.gameObject);
				// Releasing the point lets the next frame search for another.
				_woundTransform = null;
			}
		}
	}

#endregion


#region private methods

#endregion


}
