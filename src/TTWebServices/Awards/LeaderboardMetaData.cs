/*
 * Pairs a period id with a type, with no required-field checks on either field.
 */
using System;
using Newtonsoft.Json;

namespace TTWebServices.Awards
{
    [Serializable]
	public class LeaderboardMetaData
	{

        public long periodId;
        public string type;
    }
}
