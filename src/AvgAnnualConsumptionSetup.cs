/*
 * Keeps one agency's average annual consumption setup, a calculation mode and a discount
 * percentage, in a SQLite table. Every read and write goes through the static Query, which opens a
 * fresh connection from the shared ConnectionString, creates the table if it is missing, binds the
 * values positionally as @p0, @p1, and so on, and hands each result row to a callback. A single
 * setup fills itself through Read, and the collection builds one setup per row of the user's
 * agency. SQLite errors come back as an Error Result, while other exceptions propagate.
 */
using System;
using System.Collections.Generic;
using System.Data;
using Mono.Data.Sqlite;
using Welririx.Core;
using Welririx.Security.Authentication;

namespace Welririx.Billing
{
	/// <summary>
	/// Stored as its integer value, so Moving12MonthAvg is 0 and LastCalendarYearAvg is 1.
	/// </summary>
	public enum AACCalculationModeType
	{
		Moving12MonthAvg,
		LastCalendarYearAvg
	}

	public interface IAvgAnnualConsumptionSetup
	{
		long AvgAnnualConsumptionSetupKey { get; }
		AACCalculationModeType CalculationMode { get; set; }
		decimal DiscountPercentage { get; set; }
		Result Add();
		Result Update();
		Result LoadByKey();
		Result CopyFrom(IAvgAnnualConsumptionSetup source);
	}

	public interface IAvgAnnualConsumptionSetupCollection
	{
		int Count { get; }
		IAvgAnnualConsumptionSetup this[int index] { get; }
		Result Load();
	}

	/// <summary>
	/// How one agency calculates its average annual consumption, kept in the AvgAnnualConsumptionSetup table.
	/// </summary>
	public class AvgAnnualConsumptionSetup : IAvgAnnualConsumptionSetup
	{
		/// <summary>
		/// Shared by every instance and by the collection, so changing it redirects all later
		/// queries, as the tests do with a temporary file.
		/// </summary>
		public static string ConnectionString = "Data Source=Welririx.db";
		/// <summary>
		/// Ends with WHERE so that callers append their condition; the column order matches the
		/// indexes 0, 1 and 2 that Read uses.
		/// </summary>
		internal const string m_SELECT = "SELECT AvgAnnualConsumptionSetupKey, CalculationMode, DiscountPercentage FROM AvgAnnualConsumptionSetup WHERE ";
		private readonly User m_User;

		public AvgAnnualConsumptionSetup(User user)
		{
			m_User = user;
		}

		public long AvgAnnualConsumptionSetupKey { get; private set; }
		public AACCalculationModeType CalculationMode { get; set; }
		public decimal DiscountPercentage { get; set; }

		/// <summary>
		/// The inserted row's rowid comes back from the trailing SELECT and becomes the key; the
		/// first insert into an empty table gives key 1.
		/// </summary>
		public Result Add()
		{
			return Query(this, "INSERT INTO AvgAnnualConsumptionSetup (AgencyKey, CalculationMode, DiscountPercentage) VALUES (@p0, @p1, @p2); SELECT last_insert_rowid()",
				reader => AvgAnnualConsumptionSetupKey = reader.GetInt64(0), m_User.AgencyKey, (int)CalculationMode, DiscountPercentage);
		}

		public Result Update()
		{
			return Query(this, "UPDATE AvgAnnualConsumptionSetup SET CalculationMode = @p0, DiscountPercentage = @p1 WHERE AvgAnnualConsumptionSetupKey = @p2",
				null, (int)CalculationMode, DiscountPercentage, AvgAnnualConsumptionSetupKey);
		}

		/// <summary>
		/// The key must already be set, for example through CopyFrom. If no row matches, the
		/// properties stay unchanged and the call succeeds.
		/// </summary>
		public Result LoadByKey()
		{
			return Query(this, m_SELECT + "AvgAnnualConsumptionSetupKey = @p0", Read, AvgAnnualConsumptionSetupKey);
		}

		/// <summary>
		/// The key is copied too, so a following Update writes to the source's row.
		/// </summary>
		public Result CopyFrom(IAvgAnnualConsumptionSetup source)
		{
			AvgAnnualConsumptionSetupKey = source.AvgAnnualConsumptionSetupKey;
			CalculationMode = source.CalculationMode;
			DiscountPercentage = source.DiscountPercentage;
			return Result.Success;
		}

		internal void Read(IDataRecord record)
		{
			AvgAnnualConsumptionSetupKey = record.GetInt64(0);
			// Convert is used because SQLite returns integers as Int64. Any stored number is cast
			// without a check, so an unexpected value such as 7 yields an undefined mode.
			CalculationMode = (AACCalculationModeType)Convert.ToInt32(record[1]);
			// A NUMERIC column may hold 5 as an integer or 5.5 as a real, and Convert.ToDecimal
			// accepts both.
			DiscountPercentage = Convert.ToDecimal(record[2]);
		}

		/// <summary>
		/// The source is used only as the origin of an error Result. The read callback may be null
		/// only for statements that return no rows, as with Update.
		/// </summary>
		internal static Result Query(object source, string sql, Action<IDataRecord> read, params object[] values)
		{
			Result result = Result.Success;
			try
			{
				using (SqliteConnection connection = new SqliteConnection(ConnectionString))
				using (SqliteCommand command = connection.CreateCommand())
				{
					connection.Open();
					// Runs before every statement so that a new, empty database file works.
					command.CommandText = "CREATE TABLE IF NOT EXISTS AvgAnnualConsumptionSetup (AvgAnnualConsumptionSetupKey INTEGER PRIMARY KEY, AgencyKey INTEGER, CalculationMode INTEGER, DiscountPercentage NUMERIC)";
					command.ExecuteNonQuery();
					command.CommandText = sql;
					for (int i = 0; i < values.Length; i++)
						command.Parameters.AddWithValue("@p" + i, values[i]);
					using (IDataReader reader = command.ExecuteReader())
						while (reader.Read())
							read(reader);
				}
			}
			catch (SqliteException e)
			{
				result += new Result(source, 0L, ResultSeverity.Error, e.Message);
			}
			return result;
		}
	}

	/// <summary>
	/// The average annual consumption setups of the user's agency, in key order.
	/// </summary>
	public class AvgAnnualConsumptionSetupCollection : List<IAvgAnnualConsumptionSetup>, IAvgAnnualConsumptionSetupCollection
	{
		private readonly User m_User;

		public AvgAnnualConsumptionSetupCollection(User user)
		{
			m_User = user;
		}

		/// <summary>
		/// Cleared first so that repeated loads do not duplicate entries. An agency without rows
		/// gives Count 0 and success, and index 0 is the lowest key.
		/// </summary>
		public Result Load()
		{
			Clear();
			return AvgAnnualConsumptionSetup.Query(this, AvgAnnualConsumptionSetup.m_SELECT + "AgencyKey = @p0 ORDER BY AvgAnnualConsumptionSetupKey", record =>
			{
				AvgAnnualConsumptionSetup setup = new AvgAnnualConsumptionSetup(m_User);
				setup.Read(record);
				Add(setup);
			}, m_User.AgencyKey);
		}
	}
}
