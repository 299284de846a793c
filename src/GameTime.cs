/*
 * Holds a date as plain year, month and day numbers.
 */
using System;

[Serializable]
public class GameTime
{
	public int year;
	public int month;
	public int day;

	public GameTime(DateTime _date)
	{
		year = _date.Year;
		month = _date.Month;
		day = _date.Day;
	}
}
