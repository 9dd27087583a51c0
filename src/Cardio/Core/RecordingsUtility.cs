/*
 * Keeps the list of recorded sessions in the file store as serialized text in recordings.dat: the
 * constructor loads it, or starts an empty list when the file is absent, and Store rewrites the
 * whole file from Sessions.
 */
using System;
using AD;
using System.IO;
using Geo.Measure;
using System.Collections.Generic;

namespace Cardio.Core
{
	public class Session
	{
        public Session()
        {
            // New sessions start with an empty step list.
            this.Steps = new List<StepAnnotation>();
        }
		public DateTime When { get; set; }
		public string Percorso { get; set;}
		public int DurataInMinutes { get; set;}
		public double Cardio { get; set; }
        public List<StepAnnotation> Steps { get; set; }
	}

	public class RecordingsUtility : IRecordingsUtility
	{
        public const string _FNAME = "recordings.dat";

        IFileStore _fileStore;
        ITextSerializer _serializer;

		public RecordingsUtility ( IFileStore fileStore, ITextSerializer serializer )
		{
			_fileStore = fileStore;
            _serializer = serializer;

            if (!_fileStore.Exists(_FNAME))
            {
                Sessions = new List<Session>();
            }
            else
            {
                using (var reader = new StreamReader(_fileStore.OpenRead(_FNAME)))
                    Sessions = _serializer.DeserializeObject<List<Session>>(reader.ReadToEnd());
            }
		}

        public List<Session> Sessions { get; set; }


        /// <summary>
        /// Overwrites the file with the full list on each call; changes to Sessions persist only
        /// after Store.
        /// </summary>
        public void Store()
        {
            var text = _serializer.SerializeObject(Sessions);
            _fileStore.WriteFile(_FNAME, text );
        }
	}
}
