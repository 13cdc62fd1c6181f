/*
 * Lets a UI image be dragged by showing a copy of its sprite under the pointer. OnBeginDrag
 * creates a temporary GameObject as the last child of the enclosing canvas, so it draws on top,
 * and can hide the source image. OnDrag moves the copy by projecting the pointer onto a plane
 * RectTransform. OnEndDrag restores the source, destroys the copy and raises EndDrag. Provide
 * returns the image's existing component or adds one.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using System;

namespace Selrolor.TdF
{
	[RequireComponent(typeof(Image))]
	public class ImageDrag : MonoBehaviour, IBeginDragHandler, IDragHandler, IEndDragHandler
	
	{
		/// <summary>
		/// When true, the copy is placed on and rotated to match the RectTransform under the
		/// pointer. When false, it stays on the canvas plane.
		/// </summary>
		public bool dragOnSurfaces = true;
		public bool hideOriginal = false;
		
		public Vector3 scaleFactor = Vector3.one;
		
		GameObject m_DraggingIcon;
		
		RectTransform m_DraggingPlane;
		
		public event Action<PointerEventData> EndDrag;
		
		public static ImageDrag Provide(Image image)
		{
			var res = image.GetComponent<ImageDrag>();
			if (res == null)
				res = image.gameObject.AddComponent<ImageDrag>();
			
			return res;
		}
		
		public void OnBeginDrag(PointerEventData eventData)
		{
			var canvas = GetComponentInParent<Canvas>();
			// Without a parent canvas no copy is made, so OnDrag does nothing for this gesture.
			if (canvas == null)
				return;

			var	image = GetComponent<Image>();
			
			if (hideOriginal) {
				image.enabled = false;
			}

			m_DraggingIcon = new GameObject(string.Format("{0}+Dragging", this.name));
			
			m_DraggingIcon.transform.SetParent(canvas.transform, false);

			m_DraggingIcon.transform.SetAsLastSibling();
			
			// The scale factor multiplies the copy's scale per axis. It does not change the size
			// copied below.
			m_DraggingIcon.transform.localScale = Vector3.Scale(m_DraggingIcon.transform.localScale, scaleFactor);
			
			var newImage = m_DraggingIcon.AddComponent<Image >();
			
			newImage.rectTransform.sizeDelta = image.rectTransform.rect.size;
			
			newImage.sprite = image.sprite;
			
			newImage.preserveAspect = image.preserveAspect;
			
			m_DraggingPlane = (dragOnSurfaces ? transform : canvas.transform) as RectTransform;
			
			SetDraggedPosition(eventData);
			
		}
		
		public void OnDrag (PointerEventData data)
		{
			if (m_DraggingIcon != null)
				SetDraggedPosition(data);
		}
		
		private void SetDraggedPosition (PointerEventData data)
		{
			if (dragOnSurfaces && data.pointerEnter != null && data.pointerEnter.transform as RectTransform != null)
				m_DraggingPlane = data.pointerEnter.transform as RectTransform;

			RectTransform rt = m_DraggingIcon.GetComponent<RectTransform>();
			
			Vector3 globalMousePos;
			
			// If the pointer cannot be projected onto the plane, the copy keeps its last position
			// and rotation.
			if (RectTransformUtility.ScreenPointToWorldPointInRectangle(m_DraggingPlane, data.position, data.pressEventCamera, out globalMousePos))
			{
				rt.position = globalMousePos;
				rt.rotation = m_DraggingPlane.rotation;
			}
		}
		
		public void OnEndDrag (PointerEventData eventData)
		{

			var image = GetComponent<Image > ();
			
			if (hideOriginal)
			{
				image.enabled = true;
			}
			
			if (m_DraggingIcon != null)
				Destroy(m_DraggingIcon);
			
			if (EndDrag != null)
				EndDrag (eventData);
		}

		private void Start ()
		{
		}

	}


}
