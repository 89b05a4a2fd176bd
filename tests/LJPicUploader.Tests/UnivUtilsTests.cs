/*
 * Unit tests for the UnivUtils helpers: log dispatch through a CallbackChannel, the Crypto round
 * trip and its rejections, the size limit of DoUndo, and how UndoAction stores one subject or
 * several.
 */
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
			// Log's channel table is static, so this channel stays registered and may also get
			// records from other tests; hence Contains rather than an exact list.
			Log.AddChannel("test", new CallbackChannel(rec => { lock (records) records.Add(rec); }));

			Log.Info("info text", 0);
			Log.Error("error text", false, 0);
			Log.Trace("trace text");

			lock (records)
			{
				Assert.Contains(records, r => r.severity == "INFO" && r.text == "info text");
				Assert.Contains(records, r => r.severity == "ERROR" && r.text == "error text");
				// ToString starts with the time, so only its end is fixed.
				Assert.Contains(records, r => r.severity == "TRACE" && r.ToString().EndsWith("TRACE trace text"));
			}
		}

		[Fact]
		public void CryptoRoundTripsOnlyWithItsKey()
		{
			string cipher = Crypto.Encrypt("pässword", "key one");

			Assert.Equal("pässword", Crypto.Decrypt(cipher, "key one"));
			// A different pass phrase derives a different HMAC key, so Decrypt throws at the MAC
			// check.
			Assert.ThrowsAny<Exception>(() => Crypto.Decrypt(cipher, "key two"));
			// Empty text decodes to zero bytes, under the 64-byte minimum of salt, IV and MAC.
			Assert.ThrowsAny<Exception>(() => Crypto.Decrypt("", "key one"));
		}

		[Fact]
		public void DoUndoDropsTheOldestActionAtItsLimit()
		{
			Assert.Throws<Exception>(() => new DoUndo<int>(0));
			var history = new DoUndo<int>(2);
			history.Do("one");
			history.Do("two");
			// With a limit of 2, only "two" and "three" remain, so the third undo gives null.
			history.Do("three");

			Assert.Equal("three", history.UnDo().Name);
			Assert.Equal("two", history.UnDo().Name);
			Assert.Null(history.UnDo());
		}

		[Fact]
		public void UndoActionPutsOneSubjectInSubjAndSeveralInSubjList()
		{
			var one = new UndoAction<string>("rename", "a.jpg");
			var several = new UndoAction<string>("remove", "b.jpg", "c.jpg");

			Assert.Equal("a.jpg", one.Subj);
			Assert.Null(one.SubjList);
			Assert.Equal(new[] { "b.jpg", "c.jpg" }, several.SubjList);
			Assert.Null(several.Subj);
		}
	}
}
