using System;
using System.IO;
using UnityStandIn;
using Xunit;

// The rules every saved value rests on: dates in the "u" form, always UTC, and the import of an old version's save.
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

	[Fact]
	public void AnOldSavesHorseOfAHigherTierKeepsItsTier()
	{
		using (GameSession game = new GameSession())
		{
			// an old version's save, kept in PlayerPrefs alone
			Engine.Reset();
			File.Delete(Path.Combine(game.DataPath, "save.json"));
			File.WriteAllText(Path.Combine(game.DataPath, "playerprefs.json"), "{\"device_id\":\"old\",\"horse2.attr1\":300.0,\"region.2.isLocked\":0}");
			game.Restart();

			Horse horse = UserHorseManager.GetHorseByTier(2);
			Assert.Equal(2, horse.tier);
			Assert.Equal(300f, horse.attr1);
			Assert.Equal(Horse.LifeStage.ADULT, horse.lifeStage);
		}
	}
}
