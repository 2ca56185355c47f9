/*
 * Camera and selection state for one view. Initialize stores the camera bounds and creates a
 * marker transform. Focus pushes the bounds, the fog-of-war flag and the saved selection into the
 * global systems, and LoseFocus saves the selection and camera position back. Initialize has to
 * run first, because the other methods use the marker.
 */
using RENNOTIA.Nullpoint.Core;
using RENNOTIA.Nullpoint.Managers;
using RENNOTIA.Nullpoint.SimpleSelect;
using UnityEngine;

namespace RENNOTIA.Nullpoint.Data
{
	public class MapMode : ScriptableObject
	{
		[SerializeField] protected bool enableFOW = true;
    
		protected Selectable[] cachedSelection;

		private Bounds cameraBounds;
		private Transform cameraMarker;
    
		public virtual void Initialize(Bounds cameraBounds)
		{
			this.cameraBounds = cameraBounds;
            
			if(cameraMarker == null)
			{
				// The marker is created only once per asset instance; later Initialize calls keep
				// the existing one, named after the asset.
				cameraMarker = new GameObject(name + " Camera Marker").transform;
			}
		}
    
		public void SetCameraMarkerPosition(Vector3 position)
		{
			cameraMarker.position = position;
		}
    
		public virtual void Focus()
		{
			UpdateCameraBounds();
			
			FogOfWarManager.Instance.effect.enabled = enableFOW;
			
			if(cachedSelection == null)
			{
				Selections.ClearSelection();
			}
			else
			{
				Selections.AddSelection(cachedSelection, true);
			}
		}

		public virtual void LoseFocus()
		{
			cachedSelection = Selections.GetSelected();
			
			cameraMarker.position = GameManager.current.RTSCamControls.CameraTarget.position;
		}
    
		public void SetSelection(Selectable[] selection)
		{
			cachedSelection = selection;
		}

		public void SetSelection(Selectable selection)
		{
			cachedSelection = new[] { selection };
		}
    
		public void UpdateCameraBounds()
		{
			// Only the x and z bounds are copied, so the camera's y limits stay as they are.
			var cam = GameManager.current.RTSCamControls;
			cam.MinBounds.x = cameraBounds.min.x;
			cam.MaxBounds.x = cameraBounds.max.x;
			cam.MinBounds.z = cameraBounds.min.z;
			cam.MaxBounds.z = cameraBounds.max.z;
            
			cam.JumpTo(cameraMarker, true);
		}
	}
}
