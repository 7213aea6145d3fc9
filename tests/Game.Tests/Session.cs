using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.Loader;
using System.Text.Json;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Game.Tests
{
    /// <summary>
    /// One run of the host program, as a player starts it: its own working directory (so its own
    /// PlayerPrefs.json) and its own load context, so every static of the game starts fresh.
    /// </summary>
    public sealed class Session : IDisposable
    {
        public const string TutorialPassed = "\"tut1\":1,\"tut2\":1,\"tut3\":1,\"tut4\":1,\"tut5\":1,\"tut6\":1";

        readonly HostContext context = new HostContext();
        readonly Type program;
        readonly StringWriter output = new StringWriter();
        readonly StringWriter log = new StringWriter();
        readonly TextWriter stderr = Console.Error;
        public readonly string Dir;

        /// <param name="prefs">the body of PlayerPrefs.json (without braces), or null for a new profile</param>
        public Session(string prefs = null, string dir = null, string timeServer = "127.0.0.1:9")
        {
            Dir = dir ?? Directory.CreateTempSubdirectory("game").FullName;
            if (prefs != null) File.WriteAllText(Path.Combine(Dir, "PlayerPrefs.json"), "{" + prefs + "}");
            Directory.SetCurrentDirectory(Dir);
            Environment.SetEnvironmentVariable("WWW_HOST_MAP", "api.m.taobao.com=" + timeServer);
            Console.SetError(log);
            program = context.LoadFromAssemblyName(new AssemblyName("Host")).GetType("Program");
            program.GetField("Out").SetValue(null, output);
            program.GetMethod("Start").Invoke(null, null);
        }

        /// <summary>
        /// A new game started from MainScene on a board seeded with this seed.
        /// </summary>
        public static Session InGame(int seed, string prefs = TutorialPassed)
        {
            var session = new Session(prefs);
            session.Run($"seed {seed}\nwait 3\nclick MainUI.OnClickStartGame\nwait 3");
            return session;
        }

        /// <summary>
        /// Runs host commands (one a line) and returns what they printed.
        /// </summary>
        public string Run(string commands)
        {
            foreach (var line in commands.Split('\n'))
                program.GetMethod("Command").Invoke(null, new object[] { line });
            var printed = output.ToString();
            output.GetStringBuilder().Clear();
            Assert.DoesNotContain("error ", printed);
            return printed;
        }

        /// <summary>
        /// The lines of `screen` that show texts, as path -> text.
        /// </summary>
        public Dictionary<string, string> Texts()
        {
            var texts = new Dictionary<string, string>();
            foreach (var line in Run("screen").Split('\n').Where(l => l.StartsWith("text ")))
            {
                int eq = line.IndexOf(" = ");
                texts[line.Substring(5, eq - 5)] = line.Substring(eq + 3).TrimEnd('\r');
            }
            return texts;
        }

        public string Text(string pathEnd)
        {
            return Texts().Single(t => t.Key.EndsWith(pathEnd)).Value;
        }

        /// <summary>
        /// The paths of the active objects (object names from the root, joined by /): what the
        /// scene shows besides its texts.
        /// </summary>
        public string[] Objects()
        {
            var engine = context.Assemblies.First(a => a.GetName().Name == "Stubs").GetType("UnityEngine.StandIn.Engine");
            var objects = (System.Collections.IEnumerable)engine.GetProperty("LiveObjects").GetValue(null);
            return objects.Cast<object>().Where(go => (bool)Get(go, "activeInHierarchy")).Select(go => PathOf(Get(go, "transform"))).ToArray();
        }

        static string PathOf(object transform)
        {
            var parent = Get(transform, "parent");
            return (parent == null ? "" : PathOf(parent) + "/") + Get(transform, "name");
        }

        /// <summary>
        /// Every text on screen whose path holds the key, in screen order (several tips may share a path).
        /// </summary>
        public string[] Shown(string key)
        {
            return Run("screen").Split('\n').Where(l => l.StartsWith("text ") && l.Contains(key)).Select(l => l.Split(" = ")[1]).ToArray();
        }

        /// <summary>
        /// The type of the visible popup, or null.
        /// </summary>
        public string Popup()
        {
            return Run("screen").Split('\n').FirstOrDefault(l => l.StartsWith("popup "))?.Substring(6);
        }

        public string[] Board()
        {
            return Run("board").Split('\n', StringSplitOptions.RemoveEmptyEntries);
        }

        /// <summary>
        /// A static field or property of a game type, e.g. Static("SaveData", "playerData").
        /// </summary>
        public object Static(string type, string member)
        {
            var t = context.Assemblies.Select(a => a.GetType(type)).First(x => x != null);
            return Member(t, null, member);
        }

        public static object Get(object target, string member)
        {
            return Member(target.GetType(), target, member);
        }

        static object Member(Type type, object target, string member)
        {
            const BindingFlags any = BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.Static;
            for (var t = type; t != null; t = t.BaseType)
            {
                var field = t.GetField(member, any | BindingFlags.DeclaredOnly);
                if (field != null) return field.GetValue(target);
                var property = t.GetProperty(member, any | BindingFlags.DeclaredOnly);
                if (property != null) return property.GetValue(target);
            }
            throw new MissingMemberException(type.Name, member);
        }

        public static object Call(object target, string method, params object[] args)
        {
            return target.GetType().GetMethods(BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance)
                .First(m => m.Name == method && m.GetParameters().Length == args.Length).Invoke(target, args);
        }

        /// <summary>
        /// The player profile as the game keeps it in PlayerPrefs (written as at quit).
        /// </summary>
        public JsonElement Profile()
        {
            return JsonDocument.Parse(Prefs().GetProperty("playerData").GetString()).RootElement;
        }

        public JsonElement Prefs()
        {
            context.Assemblies.First(a => a.GetName().Name == "Stubs").GetType("UnityEngine.StandIn.Engine")
                .GetMethod("Quit").Invoke(null, null);
            return JsonDocument.Parse(File.ReadAllText(Path.Combine(Dir, "PlayerPrefs.json"))).RootElement;
        }

        /// <summary>
        /// What the game and its stand-ins logged (standard error).
        /// </summary>
        public string Log => log.ToString();

        public void Dispose()
        {
            Console.SetError(stderr);
            Assert.DoesNotContain("Exception", Log);
            context.Unload();
        }

        sealed class HostContext : AssemblyLoadContext
        {
            public HostContext() : base(isCollectible: true)
            {
            }

            protected override Assembly Load(AssemblyName name)
            {
                var path = Path.Combine(AppContext.BaseDirectory, name.Name + ".dll");
                bool own = name.Name is "Host" or "Game" or "Stubs" or "LitJson" or "Newtonsoft.Json";
                return own && File.Exists(path) ? LoadFromAssemblyPath(path) : null;
            }
        }
    }
}
