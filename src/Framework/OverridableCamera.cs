/*
 * Drives a camera that follows three hidden proxy transforms: one for its position, one for the
 * point it looks at, and one whose offset from the position gives the up direction. Each proxy is
 * smoothed through damped values before it is applied. Awake builds the proxies and a coloured
 * quad in front of the lens, and CreateInstance adds this component and a Camera to a new object
 * and registers it as the static Instance. On the tick chosen by UpdateMode, UpdateLoop copies
 * tracker or override-camera positions into the proxies, feeds them to the dampers, then sets the
 * pose, field of view and quad opacity.
 */
using UnityEngine;

namespace Framework {
	public class OverridableCamera : MonoBehaviour {
		
		public enum UpdateModeEnum{Update,FixedUpdate,LateUpdate}
		
		/// <summary>
		/// Set by CreateInstance, or claimed by the first instance to run UpdateLoop while it is
		/// null; cull distances are written through it.
		/// </summary>
		public static OverridableCamera Instance;
		public UnityEngine.Camera Camera;
		/// <summary>
		/// When set, its pose replaces all three trackers each tick, and the field of view of a
		/// Camera on the same object becomes the Fov target.
		/// </summary>
		public Component TotalOverrideCamera;
		/// <summary>
		/// Optional; when set, its position plus TargetPositionTrackerOffset is copied to the
		/// position proxy each tick, and the aim and up trackers work the same way.
		/// </summary>
		public Transform TargetPositionTracker;
		public Transform TargetAimTracker;
		public Transform UpNodeTracker;
		public Vector3 TargetPositionTrackerOffset;
		public Vector3 TargetAimTrackerOffset;
		public Vector3 UpNodeTrackerOffset;
		public UpdateModeEnum UpdateMode = UpdateModeEnum.FixedUpdate;
		
		#region View Blocker stuff
		public Color ViewBlockerColor;
		/// <summary>
		/// Its Value is the alpha of the blocker quad, whose renderer is switched off at or below
		/// .001.
		/// </summary>
		public DampedFloat ViewBlockerOpacity;
		#endregion
		public DampedFloat Fov;
		public DampedVector3 TargetPositionVector;
		public DampedVector3 AimPositionVector;
		public DampedVector3 UpNodeVector;
		
		#region members
		GameObject ViewBlocker;
		MeshRenderer ViewBlockerMr;
		/// <summary>
		/// Proxies created in Awake as root objects; trackers and the AssingTarget methods write
		/// them and ApplyDamping reads them.
		/// </summary>
		Transform TargetPosition;
		Transform TargetAim;
		Transform UpNode;
		Material BlockerMaterial;
		MeshRenderer BlockerMeshRenderer;
		#endregion
		
		#region all static
		
		public static OverridableCamera CreateInstance(Vector3 pos, Vector3 Target, Vector3 Up){
			
			GameObject go = new GameObject();
			OverridableCamera d = go.AddComponent<OverridableCamera>();
			go.transform.position = pos;
			go.transform.LookAt(Target,Up);
			d.SetAllDampers(1f);
			d.Camera = go.AddComponent<UnityEngine.Camera>();
			// AddComponent runs Awake immediately, so the proxies already exist for this call.
			d.AssingTargets(pos,Target,Up);
			d.Camera.near = .01f;
			
			// Opacity starts at 1 with target 0, so the first frames are fully covered by
			// ViewBlockerColor.
			d.ViewBlockerOpacity.Value = 1f;
			d.ViewBlockerOpacity.Damping = 1f;
			d.ViewBlockerOpacity.Target = 0f;
			
			
			Instance = d;
			Instance.Camera.layerCullDistances = RenderingDistances.Instance.Distances;
			return d;
		}
		public void DestroyInstance(){
			
			// The proxies are unparented, so they are destroyed separately from the camera object.
			if( Instance != null ) Destroy(Instance.gameObject);
			if( TargetPosition != null ) Destroy(TargetPosition.gameObject);
			if( TargetAim != null ) Destroy(TargetAim.gameObject);
			if( UpNode != null ) Destroy(UpNode.gameObject);
			
		}
		#endregion
		public void SetAllDampers(float damping){
			
			ViewBlockerOpacity.Damping = damping;
			Fov.Damping = damping;
			TargetPositionVector.Damping = damping;
			AimPositionVector.Damping = damping;
			UpNodeVector.Damping = damping;
			
		}
		
		/// <summary>
		/// E.g. a transform at (0,0,0) facing +Z with up +Y gives position (0,0,0), aim (0,0,1) and
		/// up node (0,1,0); trackers overwrite these on the next tick.
		/// </summary>
		public void AssingTarget(Transform targetTransform){
			
			TargetPosition.position = targetTransform.position;
			TargetAim.position = targetTransform.position + targetTransform.forward;
			UpNode.position = targetTransform.position + targetTransform.up;
			
		}
		/// <summary>
		/// Up is stored as a world point; the up direction used later is the normalized vector from
		/// pos toward it.
		/// </summary>
		public void AssingTargets(Vector3 pos, Vector3 Target, Vector3 Up){
			
			TargetPosition.position = pos;
			TargetAim.position = Target;
			UpNode.position = Up;
			
		}
		/// <summary>
		/// Offsets only take effect while their tracker or TotalOverrideCamera is set.
		/// </summary>
		public void ResetAllOffset(){
			TargetPositionTrackerOffset = Vector3.zero;
			TargetAimTrackerOffset = Vector3.zero;
			UpNodeTrackerOffset = Vector3.zero;
		}
		/// <summary>
		/// The velocity goes to the opacity damper; the colour shows only while the opacity Value
		/// stays above .001.
		/// </summary>
		public void FlashColor(Color color, float velocity){
			ViewBlockerColor = color;
			ViewBlockerOpacity.Velocity = velocity;
		}
		
		/// <summary>
		/// Builds a 4 by 4 quad centred on its origin in the XY plane, both triangles wound
		/// clockwise as seen from the camera looking along +Z.
		/// </summary>
		Mesh CreateQuad(){
			
			Mesh mesh = new Mesh();
			mesh.vertices = new Vector3[]{
				new Vector3(-1f,1f,0f)*2f,new Vector3(1f,1f,0f)*2f,
				new Vector3(-1f,-1f,0f)*2f,new Vector3(1f,-1f,0f)*2f
			};
			mesh.triangles = new int[]{
				0,3,2,
				0,1,3
			};
			mesh.uv = new Vector2[]{
				new Vector2(0f,1f), new Vector2(1f,1f),
				new Vector2(0f,0f), new Vector2(1f,0f)
			};
			mesh.uv = new Vector2[]{
				new Vector2(0f,1f), new Vector2(1f,1f),
				new Vector2(0f,0f), new Vector2(1f,0f)
			};
			mesh.normals = new Vector3[]{
				Vector3.forward,Vector3.forward,
				Vector3.forward,Vector3.forward
			};
			
			return mesh;
			
		}
		
		void Awake () {
			
			TargetPosition = new GameObject().transform;
			TargetAim = new GameObject().transform;
			UpNode = new GameObject().transform;
			TargetPosition.name = "TargetPosition";
			TargetAim.name = "TargetAim";
			UpNode.name = "UpNode";
			
			ViewBlocker = new GameObject("ViewBlocker");
			MeshFilter mf = ViewBlocker.AddComponent<MeshFilter>();
			mf.sharedMesh = CreateQuad();
			ViewBlockerMr = ViewBlocker.AddComponent<MeshRenderer>();
			// Built-in shader drawing the material colour, so BlockerMaterial.color sets both tint
			// and alpha.
			Shader shader =  Shader.Find("Hidden/Internal-Colored");
			ViewBlockerMr.sharedMaterial = new Material(shader);
			BlockerMaterial = ViewBlockerMr.sharedMaterial;
			
			// Matching the camera pose before parenting keeps the quad's local rotation at
			// identity, so its localPosition along forward puts it straight ahead.
			ViewBlocker.transform.position = transform.position;
			ViewBlocker.transform.rotation = transform.rotation;
			ViewBlocker.transform.parent = transform;
		}
		void AssignTrackers(){
			
			if( TargetPositionTracker != null ){
				TargetPosition.position = TargetPositionTracker.position + TargetPositionTrackerOffset;
			}
			if( TargetAimTracker != null ){
				TargetAim.position = TargetAimTracker.position + TargetAimTrackerOffset;
			}
			if( UpNodeTracker != null ){
				UpNode.position = UpNodeTracker.position + UpNodeTrackerOffset;
			}
			
			if(TotalOverrideCamera == null) return;
			
			TargetPosition.position = TotalOverrideCamera.transform.position + TargetPositionTrackerOffset;
			// Aim is one unit ahead and the up node one unit above the override camera, each plus
			// its offset.
			TargetAim.position = TotalOverrideCamera.transform.position + TotalOverrideCamera.transform.forward + TargetAimTrackerOffset ;
			UpNode.position = TotalOverrideCamera.transform.position + TotalOverrideCamera.transform.up + UpNodeTrackerOffset;
			
			
			UnityEngine.Camera cam = TotalOverrideCamera.GetComponent<UnityEngine.Camera>();
			if( cam != null ){
				Fov.Target = cam.fieldOfView;
			}
		}
		
		void LateUpdate () {
			if( UpdateMode == UpdateModeEnum.LateUpdate ) UpdateLoop();
		}
		void FixedUpdate () {
			if( UpdateMode == UpdateModeEnum.FixedUpdate ) UpdateLoop();
		}
		void Update () {
			if( UpdateMode == UpdateModeEnum.Update ) UpdateLoop();
		}
		void UpdateLoop(){
			if( Instance == null ) Instance = this;
			Instance.Camera.layerCullDistances = RenderingDistances.Instance.Distances;
			
			// Proxies are updated, then smoothed, then applied, so this tick's pose already uses
			// this tick's tracker positions.
			AssignTrackers();
			ApplyDamping();
			ApplyTransform();
		}
		void ApplyDamping(){
			TargetPositionVector.Target = TargetPosition.position;
			AimPositionVector.Target = TargetAim.position;
			// E.g. position (0,0,0) and up node (0,2,0) give (0,1,0); Unity's Normalize returns
			// zero when the two coincide.
			UpNodeVector.Target = Vector3.Normalize(UpNode.position-TargetPosition.position);
			
			TargetPositionVector.ApplyDamping();
			AimPositionVector.ApplyDamping();
			UpNodeVector.ApplyDamping();
			Fov.ApplyDamping();
			
			ViewBlockerOpacity.ApplyDamping();
			
		}
		void ApplyTransform(){
			
			transform.position = TargetPositionVector.Value;
			transform.LookAt(AimPositionVector.Value,UpNodeVector.Value);
			
			Camera.fieldOfView = Fov.Value;
			BlockerMaterial.color = new Color(ViewBlockerColor.r, ViewBlockerColor.g, ViewBlockerColor.b,
			                                  ViewBlockerOpacity.Value);
			// Kept .001 beyond the near clip plane so the quad is not clipped, and recomputed each
			// tick.
			ViewBlocker.transform.localPosition = Vector3.forward*(Camera.nearClipPlane+.001f);
			ViewBlockerMr.enabled = ViewBlockerOpacity.Value > .001f;
			
		}
	}
}
