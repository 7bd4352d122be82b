/*
 * Parents the camera to the player's plane at a fixed local offset and world angle, and holds its
 * starting world height. It also widens the field of view as the plane's horizontal speed rises.
 * Initialize must run first: it records the starting pose and FoV and subscribes to the plane's
 * kill signal. That signal unparents the camera and stops the pose reset, while FoV easing keeps
 * running in LateUpdate.
 */
using UnityEngine;

namespace Aircraft
{
	[RequireComponent(typeof (Camera))]
	public class CameraController : SceneElementBase 
	{
		public Vector2 FoVlimits;
		public float LerpScale = 10;
		public float FoVScale = 0.01f;
		public float FoVSpeed = 1;
		public float MinSpeed = 1;
		protected PlaneController Player;
		protected bool IsActive = true;
		Camera _camera;
		float _initialFoV;
		float _initialYWorldPos;
		protected Vector3 InitialLocalPos;
		protected Vector3 InitialAngles;

		public void Initialize(PlaneController plane)
		{
			Player = plane;
			CachedTransform.parent = plane.CachedTransform;
			_initialYWorldPos = CachedTransform.position.y;
			InitialLocalPos = CachedTransform.localPosition;
			InitialAngles = CachedTransform.eulerAngles;
			_camera = GetComponent<Camera>();
			_initialFoV = _camera.fieldOfView;
			plane.OnKillSignal.AddListener(DetachFromParent);	
		}

		void DetachFromParent()
		{
			CachedTransform.parent = null;
			IsActive = false;
		}

		/// <summary>
		/// Reapplying the local position and then overwriting the world y makes the camera follow
		/// the plane's x and z but not its vertical movement or rotation.
		/// </summary>
		void UpdateTransform()
		{
			CachedTransform.eulerAngles = InitialAngles;
			CachedTransform.localPosition = InitialLocalPos;
			var pos = CachedTransform.position;
			pos.y = _initialYWorldPos;
			CachedTransform.position = pos;
		}

		void FixedUpdate()
		{
			if (IsActive)
				UpdateTransform();
		}

		void LateUpdate()
		{
			if (IsActive)
				UpdateTransform();

			var dt = Time.deltaTime;
			// Speed up to MinSpeed adds nothing. Example: initial FoV 60, velocity.x 11, MinSpeed
			// 1 and FoVScale 0.01 give a target of 60.1.
			var target = _initialFoV + Mathf.Max(0, Player.CachedRigidbody.velocity.x - MinSpeed) * FoVScale;
			var sign = Mathf.Sign(target - _camera.fieldOfView);
			var next = _camera.fieldOfView + FoVSpeed * dt * sign;
			// Moves the FoV toward the target by FoVSpeed per second without overshooting it, then
			// clamps it with FoVlimits.x as the minimum and FoVlimits.y as the maximum.
			var fov = sign > 0 ? Mathf.Min(target, next) : Mathf.Max(target, next);
			_camera.fieldOfView = Mathf.Clamp(fov, FoVlimits.x, FoVlimits.y);
		}
	}
}
