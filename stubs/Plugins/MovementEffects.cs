// Stand-in for More Effective Coroutines (MovementEffects.Timing): coroutines of floats run on the frame loop; a yielded
// value is the time (Timing.LocalTime) at which the coroutine goes on.
using System.Collections.Generic;
using UnityEngine;

namespace MovementEffects
{
    public class Timing : MonoBehaviour
    {
        static Timing s_Instance;
        readonly List<IEnumerator<float>> m_Routines = new List<IEnumerator<float>>();
        readonly Dictionary<IEnumerator<float>, float> m_ResumeAt = new Dictionary<IEnumerator<float>, float>();

        public static float LocalTime
        {
            get { return Time.time; }
        }

        static Timing Instance
        {
            get
            {
                if (s_Instance == null)
                {
                    var go = new GameObject("Movement Effects");
                    DontDestroyOnLoad(go);
                    s_Instance = go.AddComponent<Timing>();
                }
                return s_Instance;
            }
        }

        public static IEnumerator<float> RunCoroutine(IEnumerator<float> coroutine)
        {
            Instance.m_Routines.Add(coroutine);
            Instance.m_ResumeAt[coroutine] = 0f;
            return coroutine;
        }

        public static float WaitForSeconds(float seconds)
        {
            return LocalTime + seconds;
        }

        void Update()
        {
            foreach (IEnumerator<float> routine in m_Routines.ToArray())
            {
                if (LocalTime < m_ResumeAt[routine])
                    continue;
                if (routine.MoveNext())
                    m_ResumeAt[routine] = routine.Current;
                else
                {
                    m_Routines.Remove(routine);
                    m_ResumeAt.Remove(routine);
                }
            }
        }
    }
}
