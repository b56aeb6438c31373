/*
 * Routes each message to the callback registered for its exact runtime type. Registration returns
 * the same instance so calls can be chained, and one-shot handlers are dropped on first use or by
 * a bulk purge.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace A
{
	public sealed class DTF<T>
	{
		private sealed class Handler
		{
			public bool OneShot;

			public Action<T> Callback;
		}

		private readonly Dictionary<Type, DTF<T>.Handler> handlers = new Dictionary<Type, DTF<T>.Handler>();

		public bool AA
		{
			get
			{
				return this.handlers.Values.FirstOrDefault((DTF<T>.Handler handler) => handler.OneShot) != null;
			}
		}

		public DTF<T> FA<TMessage>(Action<TMessage> callback) where TMessage : T
		{
			// Registering the same message type again replaces the earlier handler, whether
			// persistent or one-shot.
			this.handlers[typeof(TMessage)] = new DTF<T>.Handler
			{
				OneShot = false,
				Callback = delegate(T message)
				{
					callback((TMessage)((object)message));
				}
			};
			return this;
		}

		public DTF<T> IA<TMessage>(Action<TMessage> callback) where TMessage : T
		{
			this.handlers[typeof(TMessage)] = new DTF<T>.Handler
			{
				OneShot = true,
				Callback = delegate(T message)
				{
					callback((TMessage)((object)message));
				}
			};
			return this;
		}

		public void JA(T message)
		{
			DTF<T>.Handler handler;
			// Lookup uses the exact runtime type, so a subclass of a registered type finds no
			// handler and throws.
			if (this.handlers.TryGetValue(message.GetType(), out handler))
			{
				if (handler.OneShot)
				{
					// The handler is removed before its callback runs, so a callback that
					// registers the same type again keeps its new handler.
					this.handlers.Remove(message.GetType());
				}
				handler.Callback(message);
				return;
			}
			throw new Exception("Unsupported message type " + message.GetType());
		}

		public void EA()
		{
			// ToList copies the matches first, because removing from a dictionary while
			// enumerating it would throw.
			foreach (KeyValuePair<Type, DTF<T>.Handler> pair in this.handlers.Where((KeyValuePair<Type, DTF<T>.Handler> entry) => entry.Value.OneShot).ToList())
			{
				this.handlers.Remove(pair.Key);
			}
		}
	}
}
