// The stores that every part of the game keeps its state in: the player save, the protected
// numbers and the base save each keep a value across a save and a fresh start, and a missing
// key reads as nothing.
using BaseSaveSystem;
using UnityEngine;
using Xunit;

/// <summary>
/// Checks that the three stores keep their values across Restart. PlayerSave, EncriptValue and
/// BaseSave each write through to a file, and each test calls Load after Restart before any Get. A
/// key that was never set reads as 0, as an empty string or as an empty list. PlayerSave only keeps
/// writes that a save reached, and EncriptValue's numbers are written out by PlayerSave.Save.
/// </summary>
public class SaveTests : GameTest
{
	[Fact]
	public void PlayerSaveKeepsValuesAcrossARestart()
	{
		PlayerSave.SetInt("Energy", 7);
		PlayerSave.SetString("PlayerID", "1001");
		PlayerSave.SetPosition("PosControlConsole", new Vector3(1, 2, 3));
		PlayerSave.SetArrayFloat("InventaryPlayer_0param", new System.Collections.Generic.List<float> { 4, 5 });
		// Only this write asks for a save, yet all five values come back after Restart, so that
		// save writes out every pending value and not only this one.
		PlayerSave.SetFloat("Volume", 0.5f, true);
		Restart();
		PlayerSave.Load();
		Assert.Equal(7, PlayerSave.GetInt("Energy"));
		Assert.Equal("1001", PlayerSave.GetString("PlayerID"));
		Assert.Equal(new Vector3(1, 2, 3), PlayerSave.GetPosition("PosControlConsole"));
		Assert.Equal(new[] { 4f, 5f }, PlayerSave.GetArrayFloat("InventaryPlayer_0param"));
		Assert.Equal(0.5f, PlayerSave.GetFloat("Volume"));
		// Reads of a key never written give the empty value of each type and do not throw.
		Assert.Equal(0, PlayerSave.GetInt("Missing"));
		Assert.Equal("", PlayerSave.GetString("Missing"));
		Assert.Empty(PlayerSave.GetArrayFloat("Missing"));
	}

	[Fact]
	public void UnsavedPlayerSaveWritesAreLostAndDeleteClearsTheFile()
	{
		PlayerSave.SetInt("Tutorial", 1, true);
		// This write has no save flag, so it lives only in memory: it reads 2 now and is gone
		// after Restart, when the saved 1 comes back.
		PlayerSave.SetInt("Tutorial", 2);
		Assert.Equal(2, PlayerSave.GetInt("Tutorial", true));
		Restart();
		PlayerSave.Load();
		Assert.Equal(1, PlayerSave.GetInt("Tutorial"));
		// AllDelete removes the saved file, so the next Load finds nothing and Tutorial falls back
		// to 0.
		PlayerSave.AllDelete();
		Restart();
		PlayerSave.Load();
		Assert.Equal(0, PlayerSave.GetInt("Tutorial"));
	}

	[Fact]
	public void EncriptValueKeepsNumbersAcrossARestartAndAKeyChange()
	{
		EncriptValue.keyChange = "first";
		EncriptValue.SetInt("Gold", 120);
		EncriptValue.AddInt("Gold", 30);
		EncriptValue.MinusInt("Gold", 50);
		EncriptValue.SetDouble("InfoEncripted", 2.5);
		EncriptValue.AddDouble("InfoEncripted", 1);
		// EncriptValue's numbers reach the file through PlayerSave.Save, so they are kept in the
		// player save's file.
		PlayerSave.Save();
		Restart();
		// keyChange is changed before Load and the numbers still read back, so what is stored must
		// not depend on the keyChange in force when it is read.
		EncriptValue.keyChange = "second";
		PlayerSave.Load();
		// Traced: 120 + 30 - 50 = 100.
		Assert.Equal(100, EncriptValue.GetInt("Gold"));
		Assert.Equal(3.5, EncriptValue.GetDouble("InfoEncripted"));
		// Reading the double 3.5 (2.5 + 1) as an int gives 3, so the fraction is dropped.
		Assert.Equal(3, EncriptValue.GetInt("InfoEncripted"));
		Assert.Equal(0, EncriptValue.GetInt("Crypto"));
	}

	[Fact]
	public void BaseSaveKeepsValuesThroughItsFile()
	{
		BaseSave.SetInt("Room_0", 1);
		BaseSave.SetString("NameBase", "Home");
		BaseSave.SetPosition("Server0pos", new Vector3(2, 0, 5));
		// The base store persists only through its own Save; PlayerSave.Save plays no part here.
		BaseSave.Save();
		Restart();
		BaseSave.Load();
		Assert.Equal(1, BaseSave.GetInt("Room_0"));
		Assert.Equal("Home", BaseSave.GetString("NameBase"));
		Assert.Equal(new Vector3(2, 0, 5), BaseSave.GetPosition("Server0pos"));
		Assert.Equal(0, BaseSave.GetInt("Room_1"));
		Assert.Equal("", BaseSave.GetString("Missing"));
	}
}
