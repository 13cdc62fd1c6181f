// Stand-in for Zenject: a small working DI container ([Inject] fields, properties, methods), MonoInstaller(<T>), SceneContext, ProjectContext and Factory<T>.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine;

namespace Zenject
{
    [AttributeUsage(AttributeTargets.Field | AttributeTargets.Property | AttributeTargets.Method | AttributeTargets.Constructor | AttributeTargets.Parameter)]
    public class InjectAttribute : Attribute
    {
        public bool Optional { get; set; }
    }

    public class ZenjectException : Exception
    {
        public ZenjectException(string message) : base(message)
        {
        }
    }

    internal sealed class Binding
    {
        public Type Concrete;
        public object Instance;
        public bool HasInstance;
        public bool Single;
    }

    public class ScopeBinder
    {
        internal readonly Binding m_Binding;

        internal ScopeBinder(Binding binding)
        {
            m_Binding = binding;
        }

        // One instance per concrete type in this container.
        public void AsSingle()
        {
            m_Binding.Single = true;
        }

        public void AsTransient()
        {
            m_Binding.Single = false;
        }
    }

    public class FromBinderGeneric<TConcrete> : ScopeBinder
    {
        internal FromBinderGeneric(Binding binding) : base(binding)
        {
        }

        public ScopeBinder FromInstance(TConcrete instance)
        {
            m_Binding.Instance = instance;
            m_Binding.HasInstance = true;
            return this;
        }
    }

    public class ConcreteIdBinderGeneric<TContract> : FromBinderGeneric<TContract>
    {
        internal ConcreteIdBinderGeneric(Binding binding) : base(binding)
        {
        }

        public FromBinderGeneric<TConcrete> To<TConcrete>() where TConcrete : TContract
        {
            m_Binding.Concrete = typeof(TConcrete);
            return new FromBinderGeneric<TConcrete>(m_Binding);
        }
    }

    public class DiContainer
    {
        readonly DiContainer m_Parent;
        readonly Dictionary<Type, Binding> m_Bindings = new Dictionary<Type, Binding>();
        readonly Dictionary<Type, object> m_Singletons = new Dictionary<Type, object>();

        public DiContainer()
        {
        }

        public DiContainer(DiContainer parent)
        {
            m_Parent = parent;
        }

        public ConcreteIdBinderGeneric<TContract> Bind<TContract>()
        {
            var binding = new Binding();
            binding.Concrete = typeof(TContract);
            m_Bindings[typeof(TContract)] = binding;
            return new ConcreteIdBinderGeneric<TContract>(binding);
        }

        public void BindInstance<TContract>(TContract instance)
        {
            Bind<TContract>().FromInstance(instance);
        }

        public TContract Resolve<TContract>()
        {
            return (TContract)Resolve(typeof(TContract));
        }

        public object Resolve(Type contract)
        {
            object result;
            if (!TryResolve(contract, out result))
                throw new ZenjectException("Unable to resolve '" + contract + "'.");
            return result;
        }

        bool TryResolve(Type contract, out object result)
        {
            result = null;
            if (contract == typeof(DiContainer))
            {
                result = this;
                return true;
            }
            Binding binding;
            if (!m_Bindings.TryGetValue(contract, out binding))
                return m_Parent != null && m_Parent.TryResolve(contract, out result);
            if (binding.HasInstance)
                result = binding.Instance;
            else if (!binding.Single)
                result = Instantiate(binding.Concrete);
            else if (!m_Singletons.TryGetValue(binding.Concrete, out result))
            {
                result = Instantiate(binding.Concrete);
                m_Singletons[binding.Concrete] = result;
            }
            return true;
        }

        public T Instantiate<T>()
        {
            return (T)Instantiate(typeof(T));
        }

        // A component goes on a new GameObject, injected before its Awake; any other type is built through its [Inject] (or simplest) constructor.
        public object Instantiate(Type concrete)
        {
            if (typeof(Component).IsAssignableFrom(concrete))
            {
                var go = new GameObject(concrete.Name);
                go.SetActive(false);
                Component component = go.AddComponent(concrete);
                Inject(component);
                go.SetActive(true);
                return component;
            }
            ConstructorInfo constructor = concrete.GetConstructors(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic)
                .OrderBy(c => c.IsDefined(typeof(InjectAttribute), false) ? 0 : 1)
                .ThenBy(c => c.IsPublic ? 0 : 1)
                .ThenBy(c => c.GetParameters().Length)
                .FirstOrDefault();
            if (constructor == null)
                throw new ZenjectException("No constructor for '" + concrete + "'.");
            object instance = constructor.Invoke(constructor.GetParameters().Select(p => Resolve(p.ParameterType)).ToArray());
            Inject(instance);
            return instance;
        }

        // Fills [Inject] fields and properties, then calls [Inject] methods, base classes first.
        public void Inject(object injectable)
        {
            var types = new List<Type>();
            for (Type t = injectable.GetType(); t != null && t != typeof(object); t = t.BaseType)
                types.Insert(0, t);
            const BindingFlags flags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
            foreach (Type t in types)
            {
                foreach (FieldInfo f in t.GetFields(flags))
                {
                    var attribute = (InjectAttribute)f.GetCustomAttribute(typeof(InjectAttribute));
                    if (attribute != null)
                        f.SetValue(injectable, Resolve(f.FieldType, attribute.Optional, injectable));
                }
                foreach (PropertyInfo p in t.GetProperties(flags))
                {
                    var attribute = (InjectAttribute)p.GetCustomAttribute(typeof(InjectAttribute));
                    if (attribute != null)
                        p.SetValue(injectable, Resolve(p.PropertyType, attribute.Optional, injectable));
                }
            }
            foreach (Type t in types)
            {
                foreach (MethodInfo m in t.GetMethods(flags))
                {
                    if (m.IsDefined(typeof(InjectAttribute), false))
                        m.Invoke(injectable, m.GetParameters().Select(p => Resolve(p.ParameterType)).ToArray());
                }
            }
        }

        object Resolve(Type contract, bool optional, object into)
        {
            object result;
            if (TryResolve(contract, out result) || optional)
                return result;
            throw new ZenjectException("Unable to resolve '" + contract + "' while injecting into '" + into.GetType() + "'.");
        }
    }

    public abstract class MonoInstaller : MonoBehaviour
    {
        protected DiContainer Container { get; private set; }

        internal void Install(DiContainer container)
        {
            Container = container;
            container.Inject(this);
            InstallBindings();
        }

        public virtual void InstallBindings()
        {
        }
    }

    public class MonoInstaller<TDerived> : MonoInstaller where TDerived : MonoInstaller<TDerived>
    {
    }

    // The parent of every scene's container; its installers run once, before the first scene context installs.
    [DefaultExecutionOrder(-10000)]
    public class ProjectContext : MonoBehaviour
    {
        static ProjectContext s_Instance;

        [NonSerialized] readonly List<MonoInstaller> m_Installers = new List<MonoInstaller>();
        [NonSerialized] readonly DiContainer m_Container = new DiContainer();
        [NonSerialized] bool m_Installed;

        // Made on first use, on a GameObject kept with DontDestroyOnLoad.
        public static ProjectContext Instance
        {
            get
            {
                if (s_Instance == null)
                {
                    var go = new GameObject("ProjectContext");
                    DontDestroyOnLoad(go);
                    s_Instance = go.AddComponent<ProjectContext>();
                }
                return s_Instance;
            }
        }

        public List<MonoInstaller> Installers
        {
            get { return m_Installers; }
        }

        public DiContainer Container
        {
            get { return m_Container; }
        }

        internal void EnsureIsInstalled()
        {
            if (m_Installed)
                return;
            m_Installed = true;
            foreach (MonoInstaller installer in m_Installers)
                installer.Install(m_Container);
        }

        internal static void Reset()
        {
            s_Instance = null;
        }
    }

    // On Awake (before the other scene objects' Awake when the scene is set up): runs its installers, then injects every MonoBehaviour of its scene.
    [DefaultExecutionOrder(-9999)]
    public class SceneContext : MonoBehaviour
    {
        [SerializeField] List<MonoInstaller> m_Installers = new List<MonoInstaller>();

        public DiContainer Container { get; private set; }

        public IEnumerable<MonoInstaller> Installers
        {
            get { return m_Installers; }
            set { m_Installers = new List<MonoInstaller>(value); }
        }

        void Awake()
        {
            ProjectContext project = ProjectContext.Instance;
            project.EnsureIsInstalled();
            Container = new DiContainer(project.Container);
            foreach (MonoInstaller installer in m_Installers)
                installer.Install(Container);
            foreach (GameObject root in Engine.Roots())
            {
                if (root.m_DontDestroyOnLoad || root.m_Scene != transform.root.gameObject.m_Scene)
                    continue;
                foreach (MonoBehaviour behaviour in root.GetComponentsInChildren<MonoBehaviour>(true))
                {
                    if (!(behaviour is MonoInstaller) && behaviour != this)
                        Container.Inject(behaviour);
                }
            }
        }
    }

    public abstract class Factory<TValue>
    {
        [Inject] DiContainer m_Container = null;

        public virtual TValue Create()
        {
            return m_Container.Instantiate<TValue>();
        }
    }
}
