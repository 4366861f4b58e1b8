using System;
using Xunit;

// The rules every saved value rests on: dates in the "u" form, always UTC.
[Collection("Game")]
public class RecordRulesTests
{
	[Fact]
	public void DatesAreSavedInUniversalFormAndReadBack()
	{
		TTDateTime date = new DateTime(2024, 5, 1, 14, 30, 0, DateTimeKind.Utc);

		string saved = RecordUtils.Serialize(date);

		Assert.Equal("2024-05-01 14:30:00Z", saved);
		Assert.Equal(date, RecordUtils.GetValueOrDefault(saved, TTDateTime.MinValue));
	}

	[Fact]
	public void AMissingOrBrokenDateKeepsTheCurrentValue()
	{
		TTDateTime current = new DateTime(2020, 1, 2, 0, 0, 0, DateTimeKind.Utc);

		Assert.Equal(current, RecordUtils.GetValueOrDefault((string)null, current));
		Assert.Equal(current, RecordUtils.GetValueOrDefault("not a date", current));
	}
}
