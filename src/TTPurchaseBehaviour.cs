using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

/// <summary>
/// Purchase behaviour we will be adjusting remotely
/// </summary>
public class TTPurchaseBehaviour {
	/// <summary>
	/// If confirm_purchases is absent, deserialization fails. If show_free_horseshoes_button is
	/// absent, it keeps true.
	/// </summary>
	[JsonProperty(Required=Required.Always)]
	public bool confirm_purchases;

	[JsonProperty(Required=Required.Default)]
	public bool show_free_horseshoes_button = true;
}  
