// Stand-in for UnityEngine's built-in components that the scripts call: Renderer/SpriteRenderer, Animator, Animation, ParticleSystem, Camera, Canvas, CanvasGroup. Nothing is drawn; their state is kept.
using System;

namespace UnityEngine
{
    public class Renderer : Component
    {
        [SerializeField] bool m_Enabled = true;
        [SerializeField] Material m_Material;

        public bool enabled
        {
            get { return m_Enabled; }
            set { m_Enabled = value; }
        }

        // There is no camera: a renderer counts as visible while it is enabled and active.
        public bool isVisible
        {
            get { return m_Enabled && gameObject.activeInHierarchy; }
        }

        // As in Unity, the renderer's own copy of its material.
        public Material material
        {
            get
            {
                if (m_Material == null)
                    m_Material = new Material((Shader)null);
                return m_Material;
            }
            set { m_Material = value; }
        }
    }

    public class SpriteRenderer : Renderer
    {
        public Sprite sprite;
        public Color color = Color.white;
    }

    public class Animator : Behaviour
    {
        public float speed = 1f;

        // Stand-in-only: the last state played.
        public string CurrentState { get; private set; }

        public void Play(string stateName)
        {
            CurrentState = stateName;
        }
    }

    public class Animation : Behaviour
    {
        [NonSerialized] bool m_Playing;

        public bool isPlaying
        {
            get { return m_Playing; }
        }

        public bool Play()
        {
            m_Playing = true;
            return true;
        }

        public void Stop()
        {
            m_Playing = false;
        }
    }

    public class ParticleSystem : Component
    {
        [NonSerialized] bool m_Playing;
        public float startRotation;

        public bool isPlaying
        {
            get { return m_Playing; }
        }

        public void Play()
        {
            m_Playing = true;
        }

        public void Stop()
        {
            m_Playing = false;
        }
    }

    public class Camera : Behaviour
    {
    }

    public class Canvas : Behaviour
    {
        public int sortingOrder;
    }

    // UI Selectables under a group with interactable == false (or blocksRaycasts == false) do not take taps; alpha is kept for the scripts and tweens.
    public sealed class CanvasGroup : Behaviour
    {
        public float alpha = 1f;
        public bool interactable = true;
        public bool blocksRaycasts = true;
        public bool ignoreParentGroups;
    }
}
