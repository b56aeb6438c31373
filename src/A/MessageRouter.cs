using System;
using System.Collections.Generic;

namespace A
{
	/// <summary>
	/// Hands each received message to the handlers registered for its exact type. On handlers stay
	/// until Off takes them off or the router is dropped (adding the same delegate again is
	/// ignored); Once handlers run for the next matching message only and are cleared by Reset.
	/// </summary>
	public sealed class MessageRouter<TMessage> where TMessage : class
	{
		private readonly Dictionary<Type, List<KeyValuePair<Delegate, Action<TMessage>>>> _handlers = new Dictionary<Type, List<KeyValuePair<Delegate, Action<TMessage>>>>();

		private readonly Dictionary<Type, List<KeyValuePair<Delegate, Action<TMessage>>>> _onceHandlers = new Dictionary<Type, List<KeyValuePair<Delegate, Action<TMessage>>>>();

		public bool HasOnceHandlers
		{
			get { return _onceHandlers.Count > 0; }
		}

		public MessageRouter<TMessage> On<T>( Action<T> handler ) where T : TMessage
		{
			List<KeyValuePair<Delegate, Action<TMessage>>> list = GetList( _handlers, typeof( T ) );
			if ( !list.Exists( entry => entry.Key.Equals( handler ) ) )
			{
				list.Add( Wrap( handler ) );
			}
			return this;
		}

		public void Off<T>( Action<T> handler ) where T : TMessage
		{
			GetList( _handlers, typeof( T ) ).RemoveAll( entry => entry.Key.Equals( handler ) );
		}

		public MessageRouter<TMessage> Once<T>( Action<T> handler ) where T : TMessage
		{
			GetList( _onceHandlers, typeof( T ) ).Add( Wrap( handler ) );
			return this;
		}

		public void Reset()
		{
			_onceHandlers.Clear();
		}

		public void Dispatch( TMessage message )
		{
			Type type = message.GetType();
			List<KeyValuePair<Delegate, Action<TMessage>>> once;
			if ( _onceHandlers.TryGetValue( type, out once ) )
			{
				_onceHandlers.Remove( type );
			}
			List<KeyValuePair<Delegate, Action<TMessage>>> handlers;
			bool handled = once != null;
			if ( _handlers.TryGetValue( type, out handlers ) )
			{
				// A copy, so a handler may register further handlers while the message is routed.
				foreach ( KeyValuePair<Delegate, Action<TMessage>> entry in handlers.ToArray() )
				{
					entry.Value( message );
				}
				handled = true;
			}
			if ( once != null )
			{
				foreach ( KeyValuePair<Delegate, Action<TMessage>> entry in once )
				{
					entry.Value( message );
				}
			}
			if ( !handled )
			{
				JLA.YDF( "No handler for " + message );
			}
		}

		private static KeyValuePair<Delegate, Action<TMessage>> Wrap<T>( Action<T> handler ) where T : TMessage
		{
			return new KeyValuePair<Delegate, Action<TMessage>>( handler, message => handler( (T)message ) );
		}

		private static List<KeyValuePair<Delegate, Action<TMessage>>> GetList( Dictionary<Type, List<KeyValuePair<Delegate, Action<TMessage>>>> handlers, Type type )
		{
			List<KeyValuePair<Delegate, Action<TMessage>>> list;
			if ( !handlers.TryGetValue( type, out list ) )
			{
				list = new List<KeyValuePair<Delegate, Action<TMessage>>>();
				handlers[type] = list;
			}
			return list;
		}
	}
}
