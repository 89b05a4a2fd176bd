using System;
using System.Collections.Generic;
using UnivUtils.Cryptography;
using UnivUtils.Logging;
using UnivUtils.Rollback;
using Xunit;

namespace LJPicUploader.Tests
{
	public class UnivUtilsTests
	{
		[Fact]
		public void LogRecordsReachAnAddedChannelWithTheirSeverity()
		{
			var records = new List<LogRecord>();
			Log.AddChannel("test", new CallbackChannel(rec => { lock (records) records.Add(rec); }));

			Log.Info("info text", 0);
			Log.Error("error text", false, 0);
			Log.Trace("trace text");

			lock (records)
			{
				Assert.Contains(records, r => r.severity == "INFO" && r.text == "info text");
				Assert.Contains(records, r => r.severity == "ERROR" && r.text == "error text");
				Assert.Contains(records, r => r.severity == "TRACE" && r.ToString().EndsWith("TRACE trace text"));
			}
		}

		[Fact]
		public void CryptoRoundTripsOnlyWithItsKey()
		{
			string cipher = Crypto.Encrypt("pässword", "key one");

			Assert.Equal("pässword", Crypto.Decrypt(cipher, "key one"));
			Assert.ThrowsAny<Exception>(() => Crypto.Decrypt(cipher, "key two"));
			Assert.ThrowsAny<Exception>(() => Crypto.Decrypt("", "key one"));
		}

		[Fact]
		public void DoUndoDropsTheOldestActionAtItsLimit()
		{
			var history = new DoUndo<int>(2);
			history.Do("one", 1);
			history.Do("two", 2, 3);
			history.Do("three");

			Assert.Equal("three", history.UnDo().Name);
			var two = history.UnDo();
			Assert.Equal(new[] { 2, 3 }, two.SubjList);
			Assert.Null(history.UnDo());
		}

		[Fact]
		public void UndoActionKeepsOneSubjectInSubj()
		{
			var action = new UndoAction<string>("rename", "a.jpg");
			Assert.Equal("a.jpg", action.Subj);
			Assert.Null(action.SubjList);
			Assert.ThrowsAny<Exception>(() => new DoUndo<int>(0));
		}
	}
}
