// The level editor scene, SceneTransition and DKExtention's helpers, driven through their own code.
using System;
using System.IO;
using System.Linq;
using System.Reflection;
using DKExtention;
using UnityEngine;
using Xunit;

public class EditorTests : PlayerTests
{
	/// <summary>
	/// A relative path, recreated in every test folder, so the level files the tests write and read
	/// resolve inside the temporary folder.
	/// </summary>
	const string split = "Assets/Data/text/A/split";

	/// <summary>A new folder holding `Assets/Data/text/A/split`, made the current folder as the host runs from it.</summary>
	static string NewFolder( string name )
	{
		// A Guid in the name keeps each call's folder separate; making it the current folder makes
		// the relative split path resolve inside it.
		string dir = Path.Combine( Path.GetTempPath(), name + "-" + Guid.NewGuid() );
		Directory.CreateDirectory( Path.Combine( dir, split ) );
		Directory.SetCurrentDirectory( dir );
		return dir;
	}

	static void Leave( string dir )
	{
		// The working folder goes back to Harness.Root before the temporary folder is deleted
		// along with its contents.
		Directory.SetCurrentDirectory( Harness.Root );
		Directory.Delete( dir, true );
	}

	[Fact]
	public void DataMigrationRewritesTwoHundredLevels()
	{
		// The host starts from its own root before the working folder is switched.
		Player player = Harness.Start( new StringWriter(), scene: "LevelEditorScene" );
		string dir = NewFolder( "mig200" );
		for( int n = 1; n <= 200; n++ )
		{
			Data.Level level = new Data.Level { allowedMoves = n };
			// Each of the 81 cells gets panel j % 8, vine j % 3 and shaded j % 2.
			for( int j = 0; j < 81; j++ ) { level.panels[j] = j % 8; level.vine[j] = j % 3; level.shaded[j] = j % 2; }
			File.WriteAllText( split + "/" + n + ".txt", JsonFx.Json.JsonWriter.Serialize( level ) );
		}

		player.Execute( "click LevelEditorScene DataMigration" );

		Assert.Empty( PlayerLoop.Errors );
		for( int n = 1; n <= 200; n++ )
		{
			Data.Level level = JsonFx.Json.JsonReader.Deserialize<Data.Level>( File.ReadAllText( split + "/" + n + ".txt" ) );
			Assert.Equal( n, level.allowedMoves );
			// After migration, vine is -1 everywhere and panel value 6 becomes 0 (cells 6, 14, 22
			// and so on), while other panel values, shaded and allowedMoves are unchanged.
			Assert.All( level.vine, v => Assert.Equal( -1, v ) );
			Assert.Equal( Enumerable.Range( 0, 81 ).Select( j => j % 8 == 6 ? 0 : j % 8 ), level.panels );
			Assert.Equal( Enumerable.Range( 0, 81 ).Select( j => j % 2 ), level.shaded );
		}
		Leave( dir );
	}

	[Fact]
	public void DataMigrationOnShippedSetStopsAtFirstMissingFileAndGameStillLoads()
	{
		Player player = Harness.Start( new StringWriter(), scene: "LevelEditorScene" );
		string dir = NewFolder( "shipped" );
		// Root.txt goes into Assets/Data/text/A, one level above split, next to the copied level
		// files.
		File.Copy( Path.Combine( Harness.Root, "Assets/Data/text/A/Root.txt" ), split + "/../Root.txt" );
		foreach( string f in Directory.GetFiles( Path.Combine( Harness.Root, "Assets/Data/text/A/split" ) ) )
			File.Copy( f, split + "/" + Path.GetFileName( f ) );
		// Reloads Root from the working folder under postfix A and serialises every level with
		// vine set to -1, so two calls compare equal when vine is the only field that changed.
		Func<string[]> levels = () =>
		{
			DataContainer<Data.Root>.SetPostfix( "A" );
			DataContainer<Data.Root>.Reload();
			DataContainer<Data.Root>.Data.Initialize();
			// Vine is the one field the migration changes on the shipped set (every cell to -1).
			return DataContainer<Data.Root>.Data.themes.SelectMany( t => t.levels ).Select( l => { l.vine = Enumerable.Repeat( -1, 81 ).ToArray(); return JsonFx.Json.JsonWriter.Serialize( l ); } ).ToArray();
		};
		try
		{
			string[] before = levels();

			player.Execute( "click LevelEditorScene DataMigration" );

			// 1.txt to 40.txt are rewritten; 41.txt is missing and stops it.
			Assert.Contains( "41.txt", Assert.IsType<FileNotFoundException>( PlayerLoop.Errors.Single() ).Message );
			Assert.False( File.Exists( split + "/41.txt" ) );
			// The rewritten 40.txt begins with its Type field, NORMAL.
			Assert.StartsWith( "{\"Type\":\"NORMAL\"", File.ReadAllText( split + "/40.txt" ) );
			Assert.Equal( 40, before.Length );
			Assert.Equal( before, levels() );
		}
		finally
		{
			Leave( dir );
			// Reloading after returning to Harness.Root brings back the shipped data for later
			// tests.
			DataContainer<Data.Root>.Reload();
		}
	}

	[Fact]
	public void CallEditSceneChangesToLevelEditorScene()
	{
		StringWriter output = new StringWriter();
		Player player = Harness.Start( output );

		player.Execute( "click PlayScene CallEditScene" );

		Assert.Equal( "LevelEditorScene", Scene.CurrentSceneName );
		Assert.Contains( "scene: LevelEditorScene", output.ToString() );
		Assert.Empty( PlayerLoop.Errors );
	}

	[Fact]
	public void SceneAnimationLocksFadesCallsBackAndUnlocks()
	{
		Player player = Harness.Start( new StringWriter(), scene: "LevelEditorScene" );
		float calledAt = -1f;
		float start = Time.time;

		// The fade is read by reflection from SceneTransition's private static field
		// sceneTransition. The asserted timeline: locked at once; at 0.4 seconds there is no
		// callback yet and alpha is above 0.5; the callback comes at about 0.5; still locked at
		// 0.6; unlocked with alpha 0 by 1.05.
		SceneTransition.SceneAnimation( () => calledAt = Time.time - start );
		FadeTransition fade = (FadeTransition)typeof( SceneTransition ).GetField( "sceneTransition", BindingFlags.NonPublic | BindingFlags.Static ).GetValue( null );

		Assert.True( Scene.IsLocked );
		player.Wait( 0.4f );
		Assert.True( calledAt < 0f && fade.Alpha > 0.5f );
		player.Wait( 0.2f );
		Assert.InRange( calledAt, 0.49f, 0.54f );
		Assert.True( Scene.IsLocked );
		player.Wait( 0.45f );
		Assert.False( Scene.IsLocked );
		Assert.Equal( 0f, fade.Alpha );
	}

	[Fact]
	public void BoundsOfRendererTreeSkipInactiveAndMirrorForKeepCenter()
	{
		Harness.Start( new StringWriter(), scene: "LevelEditorScene" );
		GameObject root = new GameObject( "root" );
		root.transform.position = new Vector3( 1, 0, 0 );
		GameObject a = new GameObject( "a", typeof( SpriteRenderer ) );
		a.transform.SetParent( root.transform );
		a.transform.position = new Vector3( 2, 0, 0 );
		GameObject b = new GameObject( "b", typeof( MeshRenderer ) );
		b.transform.SetParent( a.transform );
		b.transform.position = new Vector3( 4, 2, 0 );
		GameObject off = new GameObject( "off", typeof( MeshRenderer ) );
		off.transform.SetParent( root.transform );
		off.transform.position = new Vector3( -9, 0, 0 );
		off.SetActive( false );

		// Only active renderers count, and root has none. The asserted extents are a one-unit box
		// around a at (2,0,0) and one around b at (4,2,0), so x spans 1.5 to 4.5 and y spans -0.5
		// to 2.5; including off at -9 would pull min x to -9.5.
		Bounds bounds = root.GetBoundsRecursive();

		Assert.Equal( new Vector3( 1.5f, -0.5f, -0.5f ), bounds.min );
		Assert.Equal( new Vector3( 4.5f, 2.5f, 0.5f ), bounds.max );
		// With true, the centre (3,1,0) is mirrored through root's position (1,0,0): 1 - 2 = -1
		// and 0 - 1 = -1.
		Assert.Equal( new Vector3( -1, -1, 0 ), root.GetBoundsRecursive( true ).center );
	}

	[Fact]
	public void RemoveComponentsChildrenAndComponentsInChildren()
	{
		Harness.Start( new StringWriter(), scene: "LevelEditorScene" );
		GameObject root = new GameObject( "root", typeof( BoxCollider ), typeof( BoxCollider ), typeof( MeshRenderer ) );
		GameObject child = new GameObject( "child", typeof( BoxCollider ) );
		child.transform.SetParent( root.transform );
		GameObject grandchild = new GameObject( "grandchild" );
		grandchild.transform.SetParent( child.transform );

		// GetChildren is null for a leaf and otherwise lists every descendant, child before
		// grandchild. GetComponentsInChildren leaves out root's own components and gives null, not
		// an empty array, when none match.
		Assert.Null( grandchild.transform.GetChildren() );
		Assert.Equal( new[] { child.transform, grandchild.transform }, root.transform.GetChildren() );
		Assert.Equal( new[] { child.GetComponent<BoxCollider>() }, DonkeyExtention.GetComponentsInChildren<BoxCollider>( root ) );
		Assert.Null( DonkeyExtention.GetComponentsInChildren<MeshRenderer>( root ) );

		// Removes both of root's BoxColliders but not its MeshRenderer or the child's collider;
		// the frame step lets the removal take effect before the checks.
		root.RemoveComponents<BoxCollider>();
		PlayerLoop.Step( Player.FrameStep );

		Assert.Empty( root.GetComponents<BoxCollider>() );
		Assert.NotNull( root.GetComponent<MeshRenderer>() );
		Assert.NotNull( child.GetComponent<BoxCollider>() );
	}

	class Target
	{
		public int count;
		public string Label { get; set; }
		/// <summary>
		/// A private property, which the lookup by name does not find.
		/// </summary>
		int Hidden { get; set; }
	}

	[Fact]
	public void MemberReadAndWriteByName()
	{
		Target target = new Target { count = 3 };

		Assert.True( DKTool.SetMemberValue( target, "Label", "x" ) );
		Assert.True( DKTool.GetMemberValue( target, "Label", out string label ) );
		Assert.True( DKTool.GetMemberValue( target, "count", out int count ) );
		Assert.Equal( ( "x", 3 ), ( label, count ) );
		// Wrong type, unknown or private name: not found, nothing written.
		Assert.False( DKTool.SetMemberValue( target, "count", 5L ) );
		Assert.False( DKTool.GetMemberValue( target, "Hidden", out int hidden ) );
		Assert.False( DKTool.SetMemberValue( target, "missing", 1 ) );
		Assert.Equal( 3, target.count );
	}

	[Fact]
	public void NextTimeOfDayIsTodayOrTomorrow()
	{
		DateTime now = DateTime.Now;
		foreach( DateTime wanted in new[] { now.AddMinutes( -1 ), now.AddMinutes( 1 ) } )
		{
			// Tried with a time one minute before now and one after; each result keeps the wanted
			// time of day and falls within one day after now.
			DateTime next = DKTool.GetNextTime( wanted.Hour, wanted.Minute, wanted.Second );
			Assert.Equal( new TimeSpan( wanted.Hour, wanted.Minute, wanted.Second ), next.TimeOfDay );
			Assert.InRange( next - now, TimeSpan.Zero, TimeSpan.FromDays( 1 ) );
		}
	}
}
