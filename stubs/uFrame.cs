// Stand-in for the uFrame kernel (uFrame.Kernel, uFrame.MVVM): the event aggregator, built on a
// System.Reactive Subject, the kernel's start, and scene loading and unloading through the kernel
// scene's SceneLoader<T> components.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reactive.Linq;
using System.Reactive.Subjects;
using UnityEngine;

namespace uFrame.MVVM { }

namespace uFrame.Kernel
{
    public class uFrameComponent : MonoBehaviour
    {
        [NonSerialized] private readonly List<IDisposable> _disposables = new List<IDisposable>();

        /// <summary>Waits until the kernel is loaded, then calls KernelLoaded.</summary>
        protected virtual IEnumerator Start()
        {
            while (!uFrameKernel.IsKernelLoaded) yield return null;
            KernelLoaded();
        }

        public virtual void KernelLoaded() { }

        public void Publish(object eventMessage) => uFrameKernel.EventAggregator.OnNext(eventMessage);

        public IObservable<T> OnEvent<T>() => uFrameKernel.EventAggregator.OfType<T>();

        internal void AddDisposable(IDisposable disposable) => _disposables.Add(disposable);

        protected virtual void OnDestroy() => _disposables.ForEach(d => d.Dispose());
    }

    public static class DisposableExtensions
    {
        /// <summary>Disposes the subscription when the component is destroyed.</summary>
        public static IDisposable DisposeWith(this IDisposable disposable, uFrameComponent component)
        {
            component.AddDisposable(disposable);
            return disposable;
        }
    }

    /// <summary>The kernel: the scene named by Scene.DefaultKernelScene holds it, with its SceneLoaders on the same object.</summary>
    public class uFrameKernel : uFrameComponent
    {
        internal static readonly Subject<object> EventAggregator = new Subject<object>();
        private static readonly Dictionary<string, object> _settings = new Dictionary<string, object>();
        private static uFrameKernel _instance;

        public static bool IsKernelLoaded => _instance != null;

        private void Awake()
        {
            _instance = this;
            OnEvent<LoadSceneCommand>().Subscribe(command =>
            {
                _settings[command.SceneName] = command.Settings;
                Engine.LoadScene(command.SceneName);
            }).DisposeWith(this);
            OnEvent<UnloadSceneCommand>().Subscribe(command => StartCoroutine(Unload(command.SceneName))).DisposeWith(this);
        }

        private static SceneLoader LoaderFor(Scene scene) => _instance.gameObject.GetComponents<SceneLoader>().FirstOrDefault(l => l.Serves(scene));

        internal static IEnumerator Load(Scene scene)
        {
            scene.Name = scene.gameObject.name;
            _settings.Remove(scene.Name, out scene._SettingsObject);
            var loader = LoaderFor(scene);
            if (loader != null) yield return _instance.StartCoroutine(loader.Load(scene));
            scene.Publish(new SceneLoaderEvent() { State = SceneState.Loaded, SceneRoot = scene });
        }

        private IEnumerator Unload(string sceneName)
        {
            var scene = Engine.objects.SelectMany(g => g.GetComponents<Scene>()).FirstOrDefault(s => s.Name == sceneName);
            if (scene == null) yield break;
            var loader = LoaderFor(scene);
            if (loader != null) yield return StartCoroutine(loader.Unload(scene));
            Destroy(scene.gameObject);
        }
    }

    public abstract class Scene : uFrameComponent
    {
        public object _SettingsObject;
        public string Name { get; set; }
        public abstract string DefaultKernelScene { get; }

        /// <summary>Loads the kernel scene first when there is no kernel, then loads itself through its loader.</summary>
        protected override IEnumerator Start()
        {
            if (!uFrameKernel.IsKernelLoaded) Engine.LoadScene(DefaultKernelScene);
            yield return StartCoroutine(base.Start());
            yield return StartCoroutine(uFrameKernel.Load(this));
        }
    }

    public abstract class SceneLoader : uFrameComponent
    {
        internal abstract bool Serves(Scene scene);
        internal abstract IEnumerator Load(Scene scene);
        internal abstract IEnumerator Unload(Scene scene);
    }

    public abstract class SceneLoader<T> : SceneLoader where T : Scene
    {
        internal override bool Serves(Scene scene) => scene is T;
        internal override IEnumerator Load(Scene scene) => LoadScene((T)scene, (progress, message) => { });
        internal override IEnumerator Unload(Scene scene) => UnloadScene((T)scene, (progress, message) => { });
        protected abstract IEnumerator LoadScene(T scene, Action<float, string> progressDelegate);
        protected abstract IEnumerator UnloadScene(T scene, Action<float, string> progressDelegate);
    }

    public class SceneSettings<T> where T : Scene { }

    public enum SceneState { Loaded }

    public class SceneLoaderEvent
    {
        public SceneState State;
        public Scene SceneRoot;
    }

    public class LoadSceneCommand
    {
        public string SceneName;
        public object Settings;
    }

    public class UnloadSceneCommand
    {
        public string SceneName;
    }
}
