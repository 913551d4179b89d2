// Stand-in for the Unity player's frame loop: Start once for each newly active MonoBehaviour,
// Update for every active one, then coroutines, then destroyed objects go and a level asked for by
// Application.LoadLevel replaces the scene. The host builds the levels and feeds input and time.
using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;

namespace UnityEngine
{
	public static class Player
	{
		public static readonly List<GameObject> scene = new List<GameObject>();
		internal static readonly List<MonoBehaviour> behaviours = new List<MonoBehaviour>();
		internal static readonly List<Coroutine> coroutines = new List<Coroutine>();
		static readonly List<Object> toDestroy = new List<Object>();

		public const float deltaTime = 1.0f / 60.0f;
		public static TextWriter Out = Console.Out;
		public static Action<int> buildLevel;
		internal static int pendingLevel = -1;
		public static bool quitRequested;

		public static void LoadLevel(int level)
		{
			foreach (GameObject obj in scene) { obj.destroyed = true; }
			scene.Clear();
			behaviours.Clear();
			coroutines.Clear();
			toDestroy.Clear();
			pendingLevel = -1;
			buildLevel(level);
		}

		public static void Frame()
		{
			Time.frameCount++;
			foreach (MonoBehaviour mb in behaviours.ToArray())
			{
				if (!mb.started && Alive(mb)) { mb.started = true; Call(mb, "Start"); }
			}
			foreach (MonoBehaviour mb in behaviours.ToArray())
			{
				if (mb.started && Alive(mb)) { Call(mb, "Update"); }
			}
			foreach (Coroutine co in coroutines.ToArray())
			{
				if (co.owner.gameObject.destroyed) { coroutines.Remove(co); }
				else if (Time.time >= co.resumeTime && !Step(co)) { coroutines.Remove(co); }
			}
			foreach (Object obj in toDestroy)
			{
				GameObject go = obj as GameObject;
				if (go != null) { DestroyTree(go); }
			}
			toDestroy.Clear();
			if (pendingLevel >= 0) { LoadLevel(pendingLevel); }
		}

		static bool Alive(MonoBehaviour mb) { return !mb.gameObject.destroyed && mb.gameObject.activeInHierarchy; }

		static void DestroyTree(GameObject go)
		{
			go.destroyed = true;
			scene.Remove(go);
			behaviours.RemoveAll(mb => mb.gameObject == go);
			foreach (Transform child in go.transform.children.ToArray()) { DestroyTree(child.gameObject); }
		}

		internal static void Destroy(Object obj) { toDestroy.Add(obj); }

		// Runs a coroutine to its next yield; false once it has ended.
		internal static bool Step(Coroutine co)
		{
			bool more;
			try { more = co.routine.MoveNext(); }
			catch (Exception e) { Report(e); return false; }
			WaitForSeconds wait = more ? co.routine.Current as WaitForSeconds : null;
			co.resumeTime = wait != null ? Time.time + wait.seconds : 0.0f;
			return more;
		}

		static void Call(MonoBehaviour mb, string methodName)
		{
			MethodInfo method = mb.GetType().GetMethod(methodName, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null);
			if (method == null) { return; }
			try { method.Invoke(mb, null); }
			catch (TargetInvocationException e) { Report(e.InnerException); }
		}

		// As in Unity, an exception in a script is logged and the frame goes on.
		public static void Report(Exception e)
		{
			Out.WriteLine("exception: " + e.GetType().Name + ": " + e.Message + " " + FirstFrame(e));
		}

		static string FirstFrame(Exception e)
		{
			string trace = e.StackTrace ?? string.Empty;
			int end = trace.IndexOf('\n');
			return (end < 0 ? trace : trace.Substring(0, end)).Trim();
		}
	}
}
