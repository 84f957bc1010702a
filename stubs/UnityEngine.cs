// Unity 引擎的替身（stand-in）：只有脚本用到的成员，加上引擎本身的工作：
// 场景里的物体、每一帧的 Start/Update、协程和关卡加载（Engine）。
using System.Collections;
using System.Reflection;

namespace UnityEngine
{
    public class Object {
        public string name;
    }

    public class Component : Object {
        public GameObject gameObject;
        public Transform transform => gameObject.transform;
        public T GetComponent<T>() where T : class => gameObject.GetComponent<T>();
    }

    public class Behaviour : Component {
        public bool enabled = true;
    }

    public class MonoBehaviour : Behaviour {
        internal bool started;
        /// <summary>
        /// Runs the first step at once and returns nothing, while Unity's StartCoroutine returns a
        /// Coroutine.
        /// </summary>
        public void StartCoroutine(IEnumerator routine) {
            Engine.Resume(routine);
        }
    }

    public class GameObject : Object {
        public string tag = "Untagged";
        public Transform transform;
        public bool activeSelf = true;
        internal List<Component> components = new List<Component>();

        public GameObject(string name) {
            this.name = name;
            transform = AddComponent<Transform>();
            Engine.objects.Add(this);
        }
        public bool activeInHierarchy => activeSelf && (transform.parent == null || transform.parent.gameObject.activeInHierarchy);
        /// <summary>
        /// Only sets the flag; Unity also calls OnEnable or OnDisable on the object's scripts.
        /// </summary>
        public void SetActive(bool value) {
            activeSelf = value;
        }
        public T AddComponent<T>() where T : Component, new() {
            var c = new T { gameObject = this, name = name };
            components.Add(c);
            return c;
        }
        public T GetComponent<T>() where T : class => components.OfType<T>().FirstOrDefault();

        // 查找激活的物体；"父/子" 按层级路径查找
        public static GameObject Find(string name) => Engine.Shown.FirstOrDefault(o => Matches(o.transform, name));
        static bool Matches(Transform t, string path) {
            int i = path.LastIndexOf('/');
            if (i < 0) return t.name == path;
            return t.name == path.Substring(i + 1) && t.parent != null && Matches(t.parent, path.Substring(0, i));
        }
    }

    // 只保留欧拉角的简化变换：子物体随父物体平移、旋转角相加
    public class Transform : Component {
        Transform _parent;
        public Vector3 localPosition;
        public Quaternion localRotation;
        public Vector3 position {
            get => _parent == null ? localPosition : _parent.position + localPosition;
            set => localPosition = _parent == null ? value : value - _parent.position;
        }
        public Quaternion rotation {
            get => _parent == null ? localRotation : new Quaternion(_parent.rotation.eulerAngles + localRotation.eulerAngles);
            set => localRotation = _parent == null ? value : new Quaternion(value.eulerAngles - _parent.rotation.eulerAngles);
        }
        public Transform parent {
            get => _parent;
            set {
                var p = position;
                var r = rotation;
                _parent = value;
                position = p;
                rotation = r;
            }
        }
        public void Rotate(float x, float y, float z) {
            localRotation = new Quaternion(localRotation.eulerAngles + new Vector3(x, y, z));
        }
    }

    public struct Vector3 {
        public float x, y, z;
        public Vector3(float x, float y, float z) {
            this.x = x; this.y = y; this.z = z;
        }
        public static Vector3 operator +(Vector3 a, Vector3 b) => new Vector3(a.x + b.x, a.y + b.y, a.z + b.z);
        public static Vector3 operator -(Vector3 a, Vector3 b) => new Vector3(a.x - b.x, a.y - b.y, a.z - b.z);
    }

    public struct Quaternion {
        public Vector3 eulerAngles;
        public Quaternion(Vector3 euler) {
            eulerAngles = euler;
        }
        public static Quaternion Euler(float x, float y, float z) => new Quaternion(new Vector3(x, y, z));
    }

    public class Camera : Behaviour {
        public float fieldOfView = 60;
        public static Camera main => Engine.Shown.Where(o => o.tag == "MainCamera")
            .Select(o => o.GetComponent<Camera>()).FirstOrDefault(c => c != null && c.enabled);
        // 正交的 UI 摄像机：屏幕坐标即世界坐标
        public Ray ScreenPointToRay(Vector3 pos) => new Ray { origin = transform.position + pos };
    }

    public struct Ray {
        public Vector3 origin;
    }

    public struct RaycastHit {
        public Collider collider;
    }

    public class Collider : Behaviour { }

    public class BoxCollider : Collider {
        public Vector3 center, size;
    }

    public static class Physics {
        // 沿 z 轴射出：命中屏幕点下方激活的盒子碰撞体
        public static bool Raycast(Ray ray, out RaycastHit hit, float maxDistance) {
            hit = new RaycastHit {
                collider = Engine.Shown.SelectMany(o => o.components.OfType<BoxCollider>())
                    .FirstOrDefault(b => b.enabled && Inside(ray.origin.x, b.transform.position.x + b.center.x, b.size.x)
                        && Inside(ray.origin.y, b.transform.position.y + b.center.y, b.size.y))
            };
            return hit.collider != null;
        }
        static bool Inside(float v, float center, float size) => Math.Abs(v - center) <= size / 2;
    }

    public static class Input {
        public static Vector3 mousePosition;
    }

    public static class Time {
        public static float timeScale = 1;
        public static float deltaTime;
        public static float time;
    }

    public static class Mathf {
        public const float Infinity = float.PositiveInfinity;
        public static int FloorToInt(float f) => (int)Math.Floor(f);
    }

    public static class PlayerPrefs {
        /// <summary>
        /// Kept in memory and lost when the process ends, unlike Unity's PlayerPrefs, which are
        /// saved between runs.
        /// </summary>
        static Dictionary<string, int> ints = new Dictionary<string, int>();
        public static int GetInt(string key) => ints.GetValueOrDefault(key);
        public static void SetInt(string key, int value) {
            ints[key] = value;
        }
        public static void DeleteAll() {
            ints.Clear();
        }
    }

    public static class Application {
        public static string loadedLevelName;
        public static void LoadLevel(string name) {
            Engine.pending = name;
        }
        public static void Quit() {
            Engine.quit = true;
        }
    }

    public static class Debug {
        public static void Log(object message) {
            Console.WriteLine(message);
        }
    }

    public static class AudioListener {
        public static float volume = 1;
    }

    public class AudioSource : Behaviour { }

    public class WaitForSeconds {
        public float seconds;
        public WaitForSeconds(float seconds) {
            this.seconds = seconds;
        }
    }

    // 引擎：当前场景的物体，逐帧运行脚本，帧末加载关卡（场景内容由宿主提供）
    public static class Engine {
        /// <summary>
        /// Each frame lasts a fixed 1/60 s before timeScale, where Unity uses the measured frame
        /// time.
        /// </summary>
        public const float frameTime = 1 / 60f;
        public static Dictionary<string, Action> scenes = new Dictionary<string, Action>();
        public static bool quit;
        internal static string pending;
        internal static List<GameObject> objects = new List<GameObject>();
        static List<(IEnumerator routine, float wake)> routines = new List<(IEnumerator, float)>();

        public static void Load(string name) {
            objects.Clear();
            routines.Clear();
            Application.loadedLevelName = name;
            scenes[name]();
        }

        public static IEnumerable<GameObject> Shown => objects.Where(o => o.activeInHierarchy);
        public static IEnumerable<MonoBehaviour> Scripts => Shown.SelectMany(o => o.components.OfType<MonoBehaviour>());

        // 运行一帧（input：本帧的点击，如 NGUI 在 Update 中派发）；本帧加载了新关卡时返回 true
        public static bool Frame(Action input = null) {
            Time.deltaTime = frameTime * Time.timeScale;
            Time.time += Time.deltaTime;
            Call("Start", b => !b.started, b => b.started = true);
            Call("Update", b => b.started, b => { });
            input?.Invoke();
            var due = routines.Where(r => r.wake <= Time.time).ToList();
            routines.RemoveAll(due.Contains);
            foreach (var r in due) {
                Resume(r.routine);
            }
            string level = pending;
            pending = null;
            if (level != null) Load(level);
            return level != null;
        }

        static void Call(string method, Func<MonoBehaviour, bool> which, Action<MonoBehaviour> before) {
            foreach (var b in Scripts.Where(which).ToList()) {
                if (!b.enabled || !b.gameObject.activeInHierarchy) continue;
                before(b);
                b.GetType().GetMethod(method, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic)?.Invoke(b, null);
            }
        }

        internal static void Resume(IEnumerator routine) {
            if (routine.MoveNext()) {
                routines.Add((routine, Time.time + ((routine.Current as WaitForSeconds)?.seconds ?? 0)));
            }
        }
    }
}
