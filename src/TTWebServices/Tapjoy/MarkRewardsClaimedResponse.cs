/*
 * Answer type of the mark-rewards-claimed action; it has no fields.
 */
using System;
using Newtonsoft.Json;

namespace TTWebServices.Tapjoy
{
    [Serializable]
	public class MarkRewardsClaimedResponse
    {
    }
}
