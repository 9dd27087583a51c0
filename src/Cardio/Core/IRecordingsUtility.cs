/*
 * Holds recorded sessions; Store persists them.
 */
using System.Collections.Generic;

namespace Cardio.Core
{
    public interface IRecordingsUtility
    {
        void Store();

        List<Session> Sessions { get; }
    }
}
