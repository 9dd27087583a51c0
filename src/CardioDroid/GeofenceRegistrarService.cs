/*
 * Registers and removes Google Play geofences for the waypoints of the loaded GPX file. The
 * constructor turns the waypoints into geofences and builds a GoogleApiClient but does not connect
 * it. RegisterWaypoints and UnregisterWaypoints only record which request is wanted and start a
 * connection. OnConnected then sends that request with a pending intent aimed at
 * GeofenceTransitionsIntentSvc, and OnResult logs the outcome and disconnects. A call made while a
 * request is pending restarts the connection, and OnConnected acts on whichever type was set last.
 */
using System;

using Android.App;
using Android.Content;
using Android.Gms.Common;
using Android.Gms.Common.Apis;
using Android.Gms.Location;
using Android.Runtime;
using Debug = Android.Util.Log;
using AD;
using Android.OS;

using Cardio.Core;
using Geo.Gps.Serialization.Xml.Gpx.Gpx11;

using Java.Lang;
using System.Collections.Generic;


namespace CardioDroid
{
	public class GeofenceRegistrarService: Java.Lang.Object, Cardio.Core.IGeofenceRegistrarService, IGoogleApiClientConnectionCallbacks, IGoogleApiClientOnConnectionFailedListener, IResultCallback
	{
        private IGpsDataService _data;
        private ILogger _logger;

        const string TAG = "GeofenceRegistrarService";

        public GeofenceRegistrarService(IGpsDataService data, ILogger logger)
        {
            _data = data;
            _logger = logger;

            var context = global::Android.App.Application.Context;
            _googleApiClient = (new GoogleApiClientBuilder(context))
                .AddApi(LocationServices.Api)
                .AddConnectionCallbacks(this)
                .AddOnConnectionFailedListener(this)
                .Build();

            _myGeofenceList = new List<IGeofence>();
            _myRequestInProgress = false;

			// Geofences are built once here, from the waypoints present at construction; an empty
			// waypoint list leaves the geofence list empty.
			foreach (GpxWaypoint gpxWpt in _data.XmlFile.wpt) {


                    _logger.Debug(TAG, "create geofance waypoint {0}", gpxWpt.name);

                    _myGeofenceList.Add (gpxWpt.ToGeofence ());
			}   
        }


        /// <summary>
        /// Add and remove both use this same service intent with request code 0 and UpdateCurrent,
        /// so Android treats them as one PendingIntent and removal targets the geofences added with
        /// it.
        /// </summary>
        PendingIntent GeofenceTransitionPendingIntent
        {
            get
            {
                Intent triggerIntent = new Intent(global::Android.App.Application.Context, typeof(GeofenceTransitionsIntentSvc));
                return PendingIntent.GetService(global::Android.App.Application.Context, 0, triggerIntent, PendingIntentFlags.UpdateCurrent);
            }
        }

        public void OnConnected(Bundle connectionHint)
        {

            _logger.Debug(TAG, "GoogleApiClient connected");
            IPendingResult result;
            // The request type is read at connect time, not when it was requested, which is why
            // the register and unregister methods set it before calling Connect.
            if (_myRequestType == RequestType.Add)
            {
                result = LocationServices.GeofencingApi.AddGeofences(_googleApiClient, _geofencingRequest, GeofenceTransitionPendingIntent);
                _logger.Debug(TAG, "Adding Geofences...");
            }
            else
            {
                result = LocationServices.GeofencingApi.RemoveGeofences(_googleApiClient, GeofenceTransitionPendingIntent);
                _logger.Debug(TAG, "Removing Geofences...");
            }

            // The client stays connected until the result arrives, in OnResult.
            result.SetResultCallback(this);

            _logger.Debug(TAG, "Ending");
        }

        public void OnConnectionSuspended(int cause)
        {
            _logger.Error(TAG, "Connection to Google Play Services suspended with error code: " + cause + " - Trying to restablishing connection...");
        }

        public void OnConnectionFailed(Android.Gms.Common.ConnectionResult result)
        {
            // Clearing the flag lets the next register or unregister call start a fresh connection
            // instead of restarting one.
            _myRequestInProgress = false;
            int errorCode = result.ErrorCode;
            _logger.Error(TAG, "Connection to Google Play Services failed with error code " + errorCode);
        }

        public void OnResult(Java.Lang.Object result)
        {
            _logger.Debug(TAG, "Entering OnResult");
            // A request made since this one was sent has restarted the connection; its own result
            // ends it.
            if (_googleApiClient.IsConnected)
            {
                _googleApiClient.Disconnect();
                _myRequestInProgress = false;
            }

            // Any status that is neither a success nor an interruption falls through to the last
            // branch and is logged as cancelled.
            var addRemoveGeofencesResult = result.JavaCast<Statuses>();
            if (addRemoveGeofencesResult.IsSuccess)
            {

                _logger.Debug(TAG, "Request Succeeded");

            }
            else if (addRemoveGeofencesResult.IsInterrupted)
            {

                _logger.Error(TAG, "Request interrupted");

            }
            else
            {

                _logger.Error(TAG, "Request cancelled");
            }
        }


        #region IGeofenceRegistrarService implementation

        public void RegisterWaypoints()
        {

            _myRequestType = RequestType.Add;

            // Each call rebuilds the request from the full geofence list. With the enter initial
            // trigger, a waypoint the device is already inside fires an enter transition as soon
            // as it is added.
            _geofencingRequest = new GeofencingRequest.Builder()
                                              .AddGeofences(_myGeofenceList)
                                              .SetInitialTrigger(GeofencingRequest.InitialTriggerEnter)
                                              .Build();


            // If a request is still pending, disconnecting and reconnecting makes OnConnected run
            // again with the type and request just set.
            if (!_myRequestInProgress)
            {
                _myRequestInProgress = true;
                _googleApiClient.Connect();
            }
            else
            {
                _googleApiClient.Disconnect();
                _googleApiClient.Connect();
            }

        }

        public void UnregisterWaypoints()
        {
            // Removal needs no GeofencingRequest because it removes by pending intent, so any
            // earlier request object is left as it is and goes unused.
            _myRequestType = RequestType.Remove;
            if (!_myRequestInProgress)
            {
                _myRequestInProgress = true;
                _googleApiClient.Connect();
            }
            else
            {
                _googleApiClient.Disconnect();
                _googleApiClient.Connect();
            }
        }
        #endregion

        enum RequestType
        {
            Add, Remove
        }
#region Private fields

        private List<IGeofence> _myGeofenceList;
        private IGoogleApiClient _googleApiClient;
        private GeofencingRequest _geofencingRequest;
        private RequestType _myRequestType;
        private bool _myRequestInProgress = false;
#endregion

	}
}
