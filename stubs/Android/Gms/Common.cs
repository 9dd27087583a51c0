// Stand-in for Google Play Services (Android.Gms.Common, .Apis): the API client and pending results.
using System;
using System.Collections.Generic;
using Android.App;
using Android.Content;
using Android.OS;

namespace Android.Gms.Common
{
	public class ConnectionResult : Java.Lang.Object
	{
		public int ErrorCode { get; internal set; }
	}
}

namespace Android.Gms.Common.Apis
{
	public class Api : Java.Lang.Object
	{
	}

	public interface IGoogleApiClientConnectionCallbacks
	{
		void OnConnected(Bundle connectionHint);
		void OnConnectionSuspended(int cause);
	}

	public interface IGoogleApiClientOnConnectionFailedListener
	{
		void OnConnectionFailed(ConnectionResult result);
	}

	public interface IGoogleApiClient
	{
		bool IsConnected { get; }
		void Connect();
		void Disconnect();
	}

	public class GoogleApiClientBuilder : Java.Lang.Object
	{
		readonly List<IGoogleApiClientConnectionCallbacks> callbacks = new List<IGoogleApiClientConnectionCallbacks>();

		public GoogleApiClientBuilder(Context context)
		{
		}

		/// <summary>
		/// The API is ignored, and the built client connects with no API added; Play Services
		/// records each added API and needs at least one to build a client.
		/// </summary>
		public GoogleApiClientBuilder AddApi(Api api)
		{
			return this;
		}

		public GoogleApiClientBuilder AddConnectionCallbacks(IGoogleApiClientConnectionCallbacks listener)
		{
			callbacks.Add(listener);
			return this;
		}

		/// <summary>
		/// The listener is ignored, so OnConnectionFailed is never called; Play Services keeps it
		/// and reports failed connections to it.
		/// </summary>
		public GoogleApiClientBuilder AddOnConnectionFailedListener(IGoogleApiClientOnConnectionFailedListener listener)
		{
			return this;
		}

		public IGoogleApiClient Build()
		{
			return new GoogleApiClient(callbacks.ToArray());
		}
	}

	/// <summary>
	/// Connecting always succeeds: OnConnected comes on the UI thread, unless Disconnect came first.
	/// </summary>
	class GoogleApiClient : Java.Lang.Object, IGoogleApiClient
	{
		readonly IGoogleApiClientConnectionCallbacks[] callbacks;
		volatile bool connecting, connected;

		public GoogleApiClient(IGoogleApiClientConnectionCallbacks[] callbacks)
		{
			this.callbacks = callbacks;
		}

		public bool IsConnected
		{
			get { return connected; }
		}

		public void Connect()
		{
			if (connecting || connected)
			{
				return;
			}
			connecting = true;
			ActivityThread.Post(() =>
			{
				if (!connecting)
				{
					return;
				}
				connecting = false;
				connected = true;
				foreach (var callback in callbacks)
				{
					callback.OnConnected(null);
				}
			});
		}

		public void Disconnect()
		{
			connecting = false;
			connected = false;
		}
	}

	public interface IResultCallback
	{
		void OnResult(Java.Lang.Object result);
	}

	public interface IPendingResult
	{
		void SetResultCallback(IResultCallback callback);
	}

	public class Statuses : Java.Lang.Object
	{
		internal Statuses(bool success)
		{
			IsSuccess = success;
		}

		public bool IsSuccess { get; private set; }
		public bool IsInterrupted { get; private set; }
	}

	/// <summary>
	/// A result already known: the callback gets it on the UI thread.
	/// </summary>
	class PendingResult : IPendingResult
	{
		readonly Statuses status;

		public PendingResult(Statuses status)
		{
			this.status = status;
		}

		public void SetResultCallback(IResultCallback callback)
		{
			ActivityThread.Post(() => callback.OnResult(status));
		}

		internal static IPendingResult Success()
		{
			return new PendingResult(new Statuses(true));
		}
	}
}
