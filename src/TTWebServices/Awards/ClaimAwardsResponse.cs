/*
 * Answer type of the awards claim action; it has no fields.
 */
using System;
using Newtonsoft.Json;

namespace TTWebServices.Awards
{
    [Serializable]
    public class ClaimAwardsResponse
    {

    }
}
