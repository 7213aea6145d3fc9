// Stand-in for UnityEngine.MonoBehaviour and its coroutines: StartCoroutine runs to the first
// yield at once, the frame loop (Engine.Step) resumes it; yield instructions WaitForSeconds
// (scaled time), WaitUntil (a CustomYieldInstruction), Coroutine (resumed as soon as it ends)
// and AsyncOperation; any other value (null, 0, ...) waits one frame, a yielded IEnumerator runs
// nested.
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.StandIn;

namespace UnityEngine
{
    public class MonoBehaviour : Behaviour
    {
        internal bool started;

        public Coroutine StartCoroutine(IEnumerator routine)
        {
            if (!gameObject.activeInHierarchy || !Engine.IsLive(gameObject))
            {
                Debug.LogError("Coroutine couldn't be started because the the game object '" + name + "' is inactive!");
                return null;
            }
            // A null routine gets through here: the first MoveNext in Advance throws, and Advance
            // logs the exception and marks the coroutine done. Unity's StartCoroutine throws a
            // NullReferenceException at once instead.
            var c = new Coroutine { owner = this, root = routine };
            c.stack.Push(routine);
            Engine.coroutines.Add(c);
            c.Advance();
            return c;
        }

        public void StopCoroutine(Coroutine routine)
        {
            if (routine != null && routine.owner == this) routine.done = true;
        }

        public void StopCoroutine(IEnumerator routine)
        {
            foreach (Coroutine c in Engine.coroutines)
                if (c.owner == this && c.root == routine) c.done = true;
        }

        public void StopAllCoroutines()
        {
            foreach (Coroutine c in Engine.coroutines)
                if (c.owner == this) c.done = true;
        }
    }

    public class YieldInstruction
    {
    }

    public sealed class WaitForSeconds : YieldInstruction
    {
        internal readonly float seconds;

        public WaitForSeconds(float seconds)
        {
            this.seconds = seconds;
        }
    }

    public abstract class CustomYieldInstruction : IEnumerator
    {
        public abstract bool keepWaiting { get; }
        public object Current => null;
        public bool MoveNext() => keepWaiting;
        public void Reset()
        {
        }
    }

    public sealed class WaitUntil : CustomYieldInstruction
    {
        readonly Func<bool> predicate;

        public WaitUntil(Func<bool> predicate)
        {
            this.predicate = predicate;
        }

        public override bool keepWaiting => !predicate();
    }

    public sealed class Coroutine : YieldInstruction
    {
        internal MonoBehaviour owner;
        internal IEnumerator root;
        internal readonly Stack<IEnumerator> stack = new Stack<IEnumerator>();
        internal object wait;
        internal double resumeAt;
        internal int yieldFrame;
        internal bool done;

        internal bool Ready
        {
            get
            {
                if (done || yieldFrame >= Engine.Frame) return false;
                switch (wait)
                {
                    case WaitForSeconds _: return Time.time64 >= resumeAt - 1e-6;
                    case Coroutine other: return other.done;
                    case AsyncOperation op: return op.isDone;
                    default: return true;
                }
            }
        }

        internal void Advance()
        {
            wait = null;
            while (!done)
            {
                IEnumerator top = stack.Peek();
                bool moved;
                try
                {
                    moved = top.MoveNext();
                }
                catch (Exception e)
                {
                    Debug.LogException(e);
                    done = true;
                    return;
                }
                if (done) return;
                if (!moved)
                {
                    stack.Pop();
                    if (stack.Count > 0) continue;
                    done = true;
                    foreach (Coroutine waiting in Engine.coroutines.ToArray())
                        if (waiting.wait == this && !waiting.done) waiting.Advance();
                    return;
                }
                object current = top.Current;
                if (current is IEnumerator nested)
                {
                    stack.Push(nested);
                    continue;
                }
                wait = current;
                yieldFrame = Engine.Frame;
                if (current is WaitForSeconds w) resumeAt = Time.time64 + w.seconds;
                return;
            }
        }
    }
}
