// Stand-in for UnityToolbag's Future<T>: runs its work on a worker thread, then calls the completion callbacks on the main thread, from a hidden object's Update.
using System;
using System.Collections.Generic;
using System.Threading;
using UnityEngine;

namespace UnityToolbag
{
	public enum FutureState { Pending, Processing, Success, Error }

	public delegate void FutureCallback<T>(IFuture<T> future);

	public interface IFuture<T>
	{
		FutureState state { get; }
		T value { get; }
		IFuture<T> OnComplete(FutureCallback<T> callback);
	}

	public class Future<T> : IFuture<T>
	{
		readonly List<FutureCallback<T>> m_callbacks = new List<FutureCallback<T>>();
		volatile FutureState m_state = FutureState.Pending;
		T m_value;

		public FutureState state { get { return m_state; } }
		public T value { get { return m_value; } }

		// Called on the main thread once the work is done; at once (on the next frame) if it is done already.
		public IFuture<T> OnComplete(FutureCallback<T> callback)
		{
			lock (m_callbacks)
			{
				if (m_state == FutureState.Success || m_state == FutureState.Error)
					MainThreadQueue.Post(() => callback(this));
				else
					m_callbacks.Add(callback);
			}
			return this;
		}

		public IFuture<T> Process(Func<T> func)
		{
			m_state = FutureState.Processing;
			MainThreadQueue.EnsureRunning();
			ThreadPool.QueueUserWorkItem(_ =>
			{
				FutureState result;
				try
				{
					m_value = func();
					result = FutureState.Success;
				}
				catch (Exception)
				{
					result = FutureState.Error;
				}
				lock (m_callbacks)
				{
					m_state = result;
					foreach (FutureCallback<T> callback in m_callbacks)
						MainThreadQueue.Post(() => callback(this));
					m_callbacks.Clear();
				}
			});
			return this;
		}
	}

	// The hidden "[Dispatcher]" object: runs on the main thread, in its Update, what worker threads hand over.
	internal class MainThreadQueue : MonoBehaviour
	{
		static readonly Queue<Action> s_actions = new Queue<Action>();
		static MainThreadQueue s_instance;

		internal static void EnsureRunning()
		{
			if (s_instance == null)
			{
				GameObject go = new GameObject("[Dispatcher]");
				DontDestroyOnLoad(go);
				s_instance = go.AddComponent<MainThreadQueue>();
			}
		}

		internal static void Post(Action action)
		{
			lock (s_actions)
				s_actions.Enqueue(action);
		}

		void Update()
		{
			while (true)
			{
				Action action;
				lock (s_actions)
				{
					if (s_actions.Count == 0)
						return;
					action = s_actions.Dequeue();
				}
				action();
			}
		}
	}
}
