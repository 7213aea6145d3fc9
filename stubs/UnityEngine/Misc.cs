// Stand-in for the remaining small UnityEngine pieces: ParticleSystem, Renderer/SpriteRenderer,
// AndroidJavaClass/AndroidJavaObject (no device: calls do nothing, reads give the default), WWW
// (a real HTTP GET; WWW_HOST_MAP="host=127.0.0.1:port,..." points hosts elsewhere), RemoteSettings,
// the attributes, UnityException, GUIStyle/GUILayout (OnGUI is never called) and the namespaces
// UnityEngine.U2D and UnityEngine.Rendering that files name without using anything from them.
using System;
using System.Diagnostics;
using System.Net.Http;
using System.Threading;
using System.Threading.Tasks;

namespace UnityEngine
{
    public sealed class ParticleSystem : Component
    {
        /// <summary>
        /// Play does nothing in this stub, while Unity's ParticleSystem.Play starts emitting.
        /// </summary>
        public void Play()
        {
        }
    }

    public class Renderer : Component
    {
        [SerializeField] Material m_Material;
        [SerializeField] int m_SortingOrder;
        Material instance;

        public int sortingOrder
        {
            get => m_SortingOrder;
            set => m_SortingOrder = value;
        }

        // As in Unity, reading material gives this renderer its own copy of its shared material.
        public Material material
        {
            get => instance ??= m_Material != null ? new Material(m_Material) : new Material("Sprites-Default");
            set => m_Material = instance = value;
        }
    }

    public sealed class SpriteRenderer : Renderer
    {
        [SerializeField] Sprite m_Sprite;
        [SerializeField] Color m_Color = Color.white;

        public Sprite sprite
        {
            get => m_Sprite;
            set => m_Sprite = value;
        }

        public Color color
        {
            get => m_Color;
            set => m_Color = value;
        }
    }

    public class AndroidJavaObject : IDisposable
    {
        public AndroidJavaObject(string className, params object[] args)
        {
        }

        public void CallStatic(string methodName, params object[] args)
        {
        }

        public T CallStatic<T>(string methodName, params object[] args) => default;
        public T GetStatic<T>(string fieldName) => default;

        public void Dispose()
        {
        }
    }

    public class AndroidJavaClass : AndroidJavaObject
    {
        public AndroidJavaClass(string className) : base(className)
        {
        }
    }

    public class WWW : IDisposable
    {
        static readonly HttpClient client = new HttpClient { Timeout = TimeSpan.FromSeconds(10) };
        readonly CancellationTokenSource cancel = new CancellationTokenSource();
        readonly Task<(string text, string error)> request;
        readonly Stopwatch waited = new Stopwatch();

        public WWW(string url)
        {
            request = Get(MapHost(url), cancel.Token);
        }

        static string MapHost(string url)
        {
            var uri = new Uri(url);
            foreach (string entry in (Environment.GetEnvironmentVariable("WWW_HOST_MAP") ?? "").Split(',', StringSplitOptions.RemoveEmptyEntries))
            {
                string[] kv = entry.Split('=', 2);
                if (kv.Length == 2 && (kv[0].Trim() == uri.Host || kv[0].Trim() == uri.Authority))
                    return uri.Scheme + "://" + kv[1].Trim() + uri.PathAndQuery;
            }
            return url;
        }

        static async Task<(string, string)> Get(string url, CancellationToken token)
        {
            try
            {
                using HttpResponseMessage response = await client.GetAsync(url, token);
                string body = await response.Content.ReadAsStringAsync(token);
                return (body, response.IsSuccessStatusCode ? null : (int)response.StatusCode + " " + response.ReasonPhrase);
            }
            catch (Exception e)
            {
                return ("", e.Message);
            }
        }

        // Waits for the answer, at most one second of real time over all calls, then tells.
        public bool isDone
        {
            get
            {
                if (!request.IsCompleted && waited.ElapsedMilliseconds < 1000)
                {
                    waited.Start();
                    request.Wait(TimeSpan.FromMilliseconds(Math.Max(0, 1000 - waited.ElapsedMilliseconds)));
                    waited.Stop();
                }
                return request.IsCompleted;
            }
        }

        public string text => request.IsCompleted ? request.Result.text : "";
        public string error => request.IsCompleted ? request.Result.error : null;

        public void Dispose() => cancel.Cancel();
    }

    public static class RemoteSettings
    {
        public delegate void UpdatedEventHandler();

        /// <summary>
        /// Nothing in this stub raises Updated; in Unity it fires when new remote settings arrive.
        /// </summary>
        public static event UpdatedEventHandler Updated;
    }

    [AttributeUsage(AttributeTargets.Field)]
    public sealed class SerializeField : Attribute
    {
    }

    public sealed class HideInInspector : Attribute
    {
    }

    [AttributeUsage(AttributeTargets.Field, AllowMultiple = true)]
    public class HeaderAttribute : Attribute
    {
        /// <summary>
        /// The header text is dropped here, while Unity's HeaderAttribute keeps it in its header
        /// field.
        /// </summary>
        public HeaderAttribute(string header)
        {
        }
    }

    [AttributeUsage(AttributeTargets.Field)]
    public sealed class RangeAttribute : Attribute
    {
        /// <summary>
        /// min and max are dropped here, while Unity's RangeAttribute keeps them in its min and max
        /// fields.
        /// </summary>
        public RangeAttribute(float min, float max)
        {
        }
    }

    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
    public sealed class RequireComponent : Attribute
    {
        public Type m_Type0;
        public Type m_Type1;
        public Type m_Type2;

        public RequireComponent(Type requiredComponent)
        {
            m_Type0 = requiredComponent;
        }
    }

    [AttributeUsage(AttributeTargets.Class)]
    public sealed class CreateAssetMenuAttribute : Attribute
    {
        public string fileName { get; set; }
        public string menuName { get; set; }
        public int order { get; set; }
    }

    public class UnityException : Exception
    {
        public UnityException(string message) : base(message)
        {
        }
    }

    public sealed class GUIStyleState
    {
        public Color textColor { get; set; }
    }

    public sealed class GUIStyle
    {
        public int fontSize { get; set; }
        public GUIStyleState normal { get; set; } = new GUIStyleState();
    }

    public static class GUILayout
    {
        public static void Label(string text, GUIStyle style)
        {
        }
    }
}

namespace UnityEngine.U2D
{
    internal static class NamespaceAnchor
    {
    }
}

namespace UnityEngine.Rendering
{
    internal static class NamespaceAnchor
    {
    }
}
