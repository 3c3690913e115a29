// Stand-in for UniStorm's UniStormWeatherSystem_C: the weather index (2 and 12 are the rainy ones, which use the stormy fog distance) and a calendar clock that runs with game time (dayLength and nightLength are the real minutes a day or a night lasts; the day runs from dayLengthHour to nightLengthHour), plus the scene objects it drives. LightningSystem is typed MonoBehaviour: the project's LightningBolt lives in src, which builds after the stand-ins.
using System;
using UnityEngine;

public class UniStormWeatherSystem_C : MonoBehaviour
{
	public int weatherForecaster = 11;

	public bool timeStopped;
	public float Hour = 12f;
	public int minuteCounter;
	public int hourCounter = 12;
	public int dayCounter = 1;
	public int monthCounter = 6;
	public int yearCounter = 2017;
	public int startTimeHour = 12;

	public float dayLength = 24f;
	public float nightLength = 24f;
	public float dayLengthHour = 6f;
	public float nightLengthHour = 18f;

	public float fogEndDistance = 3000f;
	public float stormyFogDistance = 2500f;

	public Light lightningLight;
	public GameObject PlayerObject;
	public GameObject cameraObject;
	public ParticleSystem rain;
	public ParticleSystem rainMist;
	public ParticleSystem rainSplashes;
	public ParticleSystem snow;
	public ParticleSystem butterflies;
	public ParticleSystem snowMistFog;
	public ParticleSystem windyLeaves;
	public MonoBehaviour LightningSystem;

	private void Update()
	{
		if (!timeStopped)
		{
			bool isDay = Hour >= dayLengthHour && Hour < nightLengthHour;
			float hours = isDay ? nightLengthHour - dayLengthHour : 24f - (nightLengthHour - dayLengthHour);
			float realMinutes = isDay ? dayLength : nightLength;
			if (realMinutes > 0f)
				Hour += hours / (realMinutes * 60f) * Time.deltaTime;
			while (Hour >= 24f)
			{
				Hour -= 24f;
				nextDay();
			}
		}
		hourCounter = (int)Hour;
		minuteCounter = Mathf.Min(59, (int)((Hour - hourCounter) * 60f + 0.001f));
	}

	private void nextDay()
	{
		dayCounter++;
		if (dayCounter > DateTime.DaysInMonth(Mathf.Clamp(yearCounter, 1, 9999), Mathf.Clamp(monthCounter, 1, 12)))
		{
			dayCounter = 1;
			monthCounter++;
			if (monthCounter > 12)
			{
				monthCounter = 1;
				yearCounter++;
			}
		}
	}

	public void ChangeWeather(int weather)
	{
		weatherForecaster = weather;
		InitializeFogDitance();
	}

	public void SetTime(int hour, int minute)
	{
		hourCounter = hour;
		minuteCounter = minute;
		Hour = hour + minute / 60f;
	}

	public void SetDateAndTime(int hour, int minute, int month, int day, int year)
	{
		monthCounter = month;
		dayCounter = day;
		yearCounter = year;
		SetTime(hour, minute);
	}

	public void InitializeFogDitance()
	{
		RenderSettings.fogEndDistance = isStormy() ? stormyFogDistance : fogEndDistance;
	}

	private bool isStormy()
	{
		return weatherForecaster == 2 || weatherForecaster == 12;
	}

	public void InitializeUniStorm()
	{
		ChangeWeather(weatherForecaster);
	}

	private void playLightningSound()
	{
	}
}
