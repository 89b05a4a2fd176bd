/*
 * Talks to the pics.livejournal.com simple interface over raw HTTP/1.0, opening a new SuperStream
 * connection for each call. GetChallenges fetches one-time challenge strings. UploadPic uses one
 * of them to PUT an image file and returns the URL from the XML reply. Both read the static user,
 * psw, host and port, so these must be set first. Both pass the reply through CheckResult, which
 * turns an Error element into an LJException.
 */
#region Using Directives

using System;
using System.Collections.Generic;
using System.IO;
using System.Text.RegularExpressions;
using UnivUtils.Extension;
using UnivUtils.Formatter;
using UnivUtils.IOSystem;
using UnivUtils.Logging;

#endregion

namespace LJPicUploader {
  class LJ {
    public static string user;
    public static string psw;
    public static string host = "pics.livejournal.com";
    public static int port = 80;
    public static ReportProgressCallback report;

    public static string UploadPic( string picFile, string challenge ) {
      // Challenge-response auth: the password itself is not sent, only the MD5 of the challenge
      // joined to the MD5 of the password, prefixed by crp and the challenge.
      string auth = "crp:" + challenge + ":" + Fmt.GetMD5Str( challenge + Fmt.GetMD5Str( psw ) );
        
      var picData = File.ReadAllBytes( picFile );

      string picMD5 = Fmt.GetMD5Str( picData );

      SuperStream ss = new SuperStream( host, port );

      Log.Trace( "UploadPic(): Connected!" );

      ss.WriteLine( "PUT /interface/simple HTTP/1.0" );
      ss.WriteLine( "Host: " + host );
      ss.WriteLine( "X-FB-User: " + user );
      ss.WriteLine( "X-FB-Mode: UploadPic" );
      ss.WriteLine( "X-FB-Auth: " + auth );
      ss.WriteLine( "X-FB-UploadPic.MD5: " + picMD5 );
      ss.WriteLine( "X-FB-UploadPic.ImageLength: " + picData.Length );
      ss.WriteLine( "X-FB-UploadPic.Meta.Filename: " + Path.GetFileName( picFile ) );
      ss.WriteLine( "Content-Length: " + picData.Length );
      ss.WriteLine( "" );

      // Sends the data in 4096-byte blocks: a 10000-byte file goes as 4096, 4096 and 1808 bytes
      // and reports 4096, 8192 and 10000. An empty file gives a BlockSize of 0, and the loop never
      // runs.
      int BlockSize = Math.Min( picData.Length, 4096 );
      for( int i = 0; i < picData.Length; i += BlockSize ) {
        int count = Math.Min( BlockSize, picData.Length - i );
        ss.Write( picData, i, count );
        // Reports bytes sent so far; the last call gives the file length.
        if( report != null )
          report( i + count );
      }

      Log.Trace( "UploadPic(): Request sent, wait for header..." );

      // Response headers are skipped up to the first line for which Is0 holds, which is the blank
      // separator.
      string header = ss.ReadLine();
      while( !header.Is0() ) {
        Log.Trace( header );
        header = ss.ReadLine();
      }

      // Body lines are joined with no separator, and reading stops at the next line for which Is0
      // holds, so a body containing a blank line is cut off there.
      string reply = "";
      string line = ss.ReadLine();
      while( !line.Is0() ) {
        reply += line;
        line = ss.ReadLine();
      }

      ss.Close();

      Log.Trace( "UploadPic(): Reply:\r\n" + reply );
      CheckResult( reply );

      // Only the first URL element is returned; a reply with neither a URL nor an Error raises an
      // LJException.
      Regex u = new Regex( "<URL>(.*?)</URL>", RegexOptions.Compiled );
      var m = u.Match( reply );
      if( m.Success )
        return m.Groups[ 1 ].Value;
      throw new LJException( "Strange reply, check trace!" );
    }

    /// <summary>
    /// Returns every Challenge value in the order it appears in the reply, or an empty list if
    /// there are none.
    /// </summary>
    public static List< string > GetChallenges( int NumOfChallenges = 1 ) {
      SuperStream ss = new SuperStream( host, port );
      Log.Trace( "GetChallenges(): Connected!" );
      ss.WriteLine( "GET /interface/simple HTTP/1.0" );
      ss.WriteLine( "Host: " + host );
      ss.WriteLine( "X-FB-User: " + user );
      ss.WriteLine( "X-FB-Mode: GetChallenges" );
      ss.WriteLine( "X-FB-GetChallenges.Qty: " + NumOfChallenges );
      ss.WriteLine( "" );

      Log.Trace( "GetChallenges(): Request sent, wait for header..." );
      string header = ss.ReadLine();
      while( !header.Is0() ) {
        Log.Trace( header );
        header = ss.ReadLine();
      }

      Log.Trace( "GetChallenges(): Reply:" );
      string reply = "";
      string line = ss.ReadLine();
      while( !line.Is0() ) {
        reply += line;
        line = ss.ReadLine();
      }
      Log.Trace( "GetChallenges(): " + reply );

      ss.Close();

      CheckResult( reply );

      List< string > list = new List< string >();

      Regex ch = new Regex( "<Challenge>(.*?)</Challenge>", RegexOptions.Compiled );
      var chs = ch.Matches( reply );
      foreach( Match m in chs ) {
        list.Add( m.Groups[ 1 ].Value );
      }

      return list;
    }

    static void CheckResult( string xml ) {
      Regex error = new Regex( "<Error code=[\"'](\\d+)[\"']>(.*?)</Error>", RegexOptions.Compiled );
      var m = error.Match( xml );
      if( m.Success )
        throw new LJException( m.Groups[ 2 ].Value, Int32.Parse( m.Groups[ 1 ].Value ) );
    }
  }

  public class LJException: Exception {
    public int code;

    public LJException( string msg, int code = -1 ) : base( msg ) {
      this.code = code;
    }
  }
}
