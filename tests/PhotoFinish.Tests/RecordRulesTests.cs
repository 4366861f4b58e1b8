using System;
using System.IO;
using UnityEngine;
using UnityStandIn;
using Xunit;

// The rules every saved value rests on: dates in the "u" form, always UTC, and the import of an old version's save.
[Collection("Game")]
public class RecordRulesTests
{
	[Fact]
	public void DatesAreSavedInUniversalFormAndReadBack()
	{
		// A UTC DateTime converts to TTDateTime.
		TTDateTime date = new DateTime(2024, 5, 1, 14, 30, 0, DateTimeKind.Utc);

		string saved = RecordUtils.Serialize(date);

		// The "u" form: yyyy-MM-dd HH:mm:ssZ.
		Assert.Equal("2024-05-01 14:30:00Z", saved);
		Assert.Equal(date, RecordUtils.GetValueOrDefault(saved, TTDateTime.MinValue));
	}

	[Fact]
	public void AMissingOrBrokenDateKeepsTheCurrentValue()
	{
		TTDateTime current = new DateTime(2020, 1, 2, 0, 0, 0, DateTimeKind.Utc);

		// A null and an unparseable value both return the given current value.
		Assert.Equal(current, RecordUtils.GetValueOrDefault((string)null, current));
		Assert.Equal(current, RecordUtils.GetValueOrDefault("not a date", current));
	}

	[Fact]
	public void ADateMadeFromItsDayIsThatDayEastOfUtcToo()
	{
		string zone = Environment.GetEnvironmentVariable("TZ");
		// Tokyo is UTC+9. Taken as local midnight, the date would save as 2016-12-17 15:00:00Z.
		// Clearing the cache makes the new TZ take effect now.
		Environment.SetEnvironmentVariable("TZ", "Asia/Tokyo");
		TimeZoneInfo.ClearCachedData();
		try
		{
			Assert.Equal("2016-12-18 00:00:00Z", RecordUtils.Serialize(new TTDateTime(2016, 12, 18)));
		}
		finally
		{
			Environment.SetEnvironmentVariable("TZ", zone);
			// Cleared again so that later tests see the original zone.
			TimeZoneInfo.ClearCachedData();
		}
	}

	// The shared helpers: the level from XP, a number with its default, an inverted range, a turn and a colour.
	[Fact]
	public void TheSharedHelpersGiveWhatTheyPromise()
	{
		using (GameSession game = new GameSession())
		{
			Assert.Equal(9, Helpers.instance.GetLevelFromXP(3000));
			Assert.Equal(-1, Helpers.SafeInt("free", -1));
			// 2 lies 8/10 of the way from 10 to 0, which maps to 80 on 0..100.
			Assert.Equal(80f, TTUtils.MapRange(2f, 10f, 0f, 0f, 100f));

			Transform turned = new GameObject("Turned").transform;
			turned.SetLocalRotationY(90f);
			// Compared to 3 decimals, since Euler angles come back as inexact floats.
			Assert.Equal(90f, turned.localEulerAngles.y, 3);

			Color color = new Color(255f, 0f, 0f, 255f);
			// Divides 0-255 channels into 0-1, so 255 becomes 1.
			color.SwitchToColor32();
			Assert.Equal(new Color(1f, 0f, 0f, 1f), color);
		}
	}

	[Fact]
	public void AnOldSavesHorseOfAHigherTierKeepsItsTier()
	{
		using (GameSession game = new GameSession())
		{
			// an old version's save, kept in PlayerPrefs alone
			Engine.Reset();
			// Without save.json, only the PlayerPrefs file is left to import from.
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
