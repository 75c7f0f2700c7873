/*
 * Tracks ten achievement medals against game state held in a shared Globals object. Player
 * progress comes from globalsText lists and counters, and each medal's target comes from
 * sharedText. initialize must run before any other method, because every query reads pGlobals,
 * which stays null until then. isMedalObtained compares progress to target, getMedalProgression
 * formats the same pair as text, and updateMedal records new progress and calls
 * GenericFunctionsScript.Medal when a target is reached. Each public method also accepts a plain
 * int, which a lookup table maps to a Medal.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class MedalsManager
{
  /// <summary>
  /// Set by initialize. Every method other than the constructor and initialize dereferences it, so
  /// calling them before initialize throws NullReferenceException.
  /// </summary>
  private Globals pGlobals;
  /// <summary>
  /// Numbered from 1, and the numbers double as indexes into pConvertIntToMedal and into the
  /// MedalProgression list, so renumbering shifts both.
  /// </summary>
  public enum Medal {ALL_TRACKS = 1, ALL_CARS = 2, ALL_SKINS = 3, ALL_HIDDEN_PACKAGES = 4, OBTAIN_MONEY = 5, FIREWORKS = 6, OPPONENTS = 7, TRACKSEASY = 8, TRACKSMEDIUM = 9, TRACKSHARD = 10};
  /// <summary>
  /// Has eleven slots so that index N holds the medal whose value is N. Slot 0 keeps the default
  /// (Medal)0, which matches no case: isMedalObtained returns false, getMedalProgression throws and
  /// updateMedal does nothing. Indexes below 0 or above 10 throw IndexOutOfRangeException.
  /// </summary>
  private Medal[] pConvertIntToMedal;

  public MedalsManager()
  {
    pConvertIntToMedal = new Medal[11];
    pConvertIntToMedal[1] = MedalsManager.Medal.ALL_TRACKS;
    pConvertIntToMedal[2] = MedalsManager.Medal.ALL_CARS;
    pConvertIntToMedal[3] = MedalsManager.Medal.ALL_SKINS;
    pConvertIntToMedal[4] = MedalsManager.Medal.ALL_HIDDEN_PACKAGES;
    pConvertIntToMedal[5] = MedalsManager.Medal.OBTAIN_MONEY;
    pConvertIntToMedal[6] = MedalsManager.Medal.FIREWORKS;
    pConvertIntToMedal[7] = MedalsManager.Medal.OPPONENTS;
    pConvertIntToMedal[8] = MedalsManager.Medal.TRACKSEASY;
    pConvertIntToMedal[9] = MedalsManager.Medal.TRACKSMEDIUM;
    pConvertIntToMedal[10] = MedalsManager.Medal.TRACKSHARD;
  }

  /// <summary>
  /// Fetches the Globals singleton only on the first call; later calls keep that first reference.
  /// </summary>
  public void initialize()
  {
    if (pGlobals == null)
    {
      pGlobals = Globals.getInstance();
    }
  }

  /// <summary>
  /// Maps the int through pConvertIntToMedal, so 3 checks ALL_SKINS.
  /// </summary>
  public bool isMedalObtained(int aMedal)
  {
    return isMedalObtained(pConvertIntToMedal[aMedal]);
  }

  /// <summary>
  /// Collection medals need the count to equal the target exactly. The counter medals OBTAIN_MONEY,
  /// FIREWORKS and OPPONENTS pass at or above the target. Any value without a case falls through to
  /// false.
  /// </summary>
  public bool isMedalObtained(Medal aMedal)
  {
    switch (aMedal)
    {
    case MedalsManager.Medal.ALL_TRACKS:
      if (pGlobals.globalsText["UnlockedTracks"].l.Count ==
          pGlobals.sharedText["Medals"].d["AllTracks"].i)
        return true;
      break;

    case MedalsManager.Medal.ALL_CARS:
      if (pGlobals.globalsText["UnlockedCars"].l.Count ==
          pGlobals.sharedText["Medals"].d["AllCars"].i)
        return true;
      break;

    case MedalsManager.Medal.ALL_SKINS:
      if (countAllUnlockedSkins() ==
          pGlobals.sharedText["Medals"].d["AllSkins"].i)
        return true;
      break;

    case MedalsManager.Medal.ALL_HIDDEN_PACKAGES:
      // The stored list holds one placeholder entry besides the real packages, so one is
      // subtracted. With 10 packages defined, the list needs 11 entries.
      if (pGlobals.globalsText["ObtainedHiddenPackages"].l.Count - 1 ==
          pGlobals.sharedText["HiddenPackages"].d.Count)
        return true;
      break;

    case MedalsManager.Medal.OBTAIN_MONEY:
      // Counter medals read the MedalProgression entry at the medal's own number, here index 5.
      // The list therefore needs at least eight entries so that index 7 exists.
      if (pGlobals.globalsText["MedalProgression"].l[(int)aMedal].i >=
          pGlobals.sharedText["Medals"].d["ObtainMoney"].i)
        return true;
      break;

    case MedalsManager.Medal.FIREWORKS:
      if (pGlobals.globalsText["MedalProgression"].l[(int)aMedal].i >=
          pGlobals.sharedText["Medals"].d["Fireworks"].i)
        return true;
      break;

    case MedalsManager.Medal.OPPONENTS:
      if (pGlobals.globalsText["MedalProgression"].l[(int)aMedal].i >=
          pGlobals.sharedText["Medals"].d["Opponents"].i)
        return true;
      break;

    case MedalsManager.Medal.TRACKSEASY:
      // Counts "Medium" entries across the per-track unlock lists and needs one per track. With
      // AllTracks at 6, six matches give the medal.
      if (countUnlockedTracks("Medium") ==
          pGlobals.sharedText["Medals"].d["AllTracks"].i)
        return true;
      break;

    case MedalsManager.Medal.TRACKSMEDIUM:
      if (countUnlockedTracks("Hard") ==
          pGlobals.sharedText["Medals"].d["AllTracks"].i)
        return true;
      break;

    case MedalsManager.Medal.TRACKSHARD:
      // As with hidden packages, one list entry is left out of the count before comparing it to
      // the track total.
      if (pGlobals.globalsText["CompleteHardTracks"].l.Count - 1 ==
          pGlobals.sharedText["Medals"].d["AllTracks"].i)
        return true;
      break;
    }

    return false;
  }

  public String getMedalProgression(int aMedal)
  {
    return getMedalProgression(pConvertIntToMedal[aMedal]);
  }

  /// <summary>
  /// Builds "progress/target" from the same values isMedalObtained compares. For example, 4 of 6
  /// unlocked tracks gives "4/6".
  /// </summary>
  public String getMedalProgression(Medal aMedal)
  {
    switch (aMedal)
    {
    case MedalsManager.Medal.ALL_TRACKS:
      return pGlobals.globalsText["UnlockedTracks"].l.Count + "/" +
        pGlobals.sharedText["Medals"].d["AllTracks"].i;

    case MedalsManager.Medal.ALL_CARS:
      return pGlobals.globalsText["UnlockedCars"].l.Count + "/" +
        pGlobals.sharedText["Medals"].d["AllCars"].i;

    case MedalsManager.Medal.ALL_SKINS:
      return countAllUnlockedSkins() + "/" +
        pGlobals.sharedText["Medals"].d["AllSkins"].i;

    case MedalsManager.Medal.ALL_HIDDEN_PACKAGES:
      return (pGlobals.globalsText["ObtainedHiddenPackages"].l.Count - 1) + "/" +
        pGlobals.sharedText["HiddenPackages"].d.Count;

    case MedalsManager.Medal.OBTAIN_MONEY:
      return pGlobals.globalsText["MedalProgression"].l[(int)aMedal].i + "/" +
        pGlobals.sharedText["Medals"].d["ObtainMoney"].i;

    case MedalsManager.Medal.FIREWORKS:
      return pGlobals.globalsText["MedalProgression"].l[(int)aMedal].i + "/" +
        pGlobals.sharedText["Medals"].d["Fireworks"].i;

    case MedalsManager.Medal.OPPONENTS:
      return pGlobals.globalsText["MedalProgression"].l[(int)aMedal].i + "/" +
        pGlobals.sharedText["Medals"].d["Opponents"].i;

    case MedalsManager.Medal.TRACKSEASY:
      return countUnlockedTracks("Medium") + "/" +
        pGlobals.sharedText["Medals"].d["AllTracks"].i;

    case MedalsManager.Medal.TRACKSMEDIUM:
      return countUnlockedTracks("Hard") + "/" +
        pGlobals.sharedText["Medals"].d["AllTracks"].i;

    case MedalsManager.Medal.TRACKSHARD:
      return (pGlobals.globalsText["CompleteHardTracks"].l.Count - 1) + "/" +
        pGlobals.sharedText["Medals"].d["AllTracks"].i;
    }

    // Reached only by a value with no case, such as the (Medal)0 that index 0 of the int overload
    // yields.
    throw new UnityException("Unknown medal in getMedalProgression");
  }

  /// <summary>
  /// Leaves each medal exactly one step below its target, so a single further unlock, package or
  /// update call awards it.
  /// </summary>
  public void cheatNearlyGetAllMedals()
  {
    //everything depending on unlockedSkins/Tracks
    UnlockAllTracksExceptTrack6();
    UnlockAllCarsExceptMonsterTruck();
    UnlockAllSkinsExceptPaniniSkin4();

    //all hiddenPackages
    UnlockAllHiddenPackagesExceptT5P1();

    //MedalProgression items
    pGlobals.globalsText["MedalProgression"].l[(int)MedalsManager.Medal.OBTAIN_MONEY].i =
      pGlobals.sharedText["Medals"].d["ObtainMoney"].i - 1;
    // Money is set alongside the progression counter. With ObtainMoney at 1000, both become 999.
    pGlobals.globalsText["Money"].i =
      pGlobals.sharedText["Medals"].d["ObtainMoney"].i - 1;
    pGlobals.globalsText["MedalProgression"].l[(int)MedalsManager.Medal.FIREWORKS].i =
      pGlobals.sharedText["Medals"].d["Fireworks"].i - 1;
    pGlobals.globalsText["MedalProgression"].l[(int)MedalsManager.Medal.OPPONENTS].i =
      pGlobals.sharedText["Medals"].d["Opponents"].i - 1;
  }

  public void updateMedal(int aMedal, int aValue)
  {
    updateMedal(pConvertIntToMedal[aMedal], aValue);
  }

  /// <summary>
  /// Passes String.Empty as the unused string, which the hidden-package case rejects.
  /// </summary>
  public void updateMedal(Medal aMedal, int aValue)
  {
    updateMedal(aMedal, aValue, String.Empty);
  }

  public void updateMedal(int aMedal, String aString)
  {
    updateMedal(pConvertIntToMedal[aMedal], aString);
  }

  /// <summary>
  /// Passes -999 as the unused number. The money case rejects any value of -1 or less, so calling
  /// OBTAIN_MONEY through this overload throws.
  /// </summary>
  public void updateMedal(Medal aMedal, String aString)
  {
    updateMedal(aMedal, -999, aString);
  }

  /// <summary>
  /// Shared worker for all overloads. The sentinel values -999 and String.Empty show which overload
  /// was used. Count-based medals ignore both arguments and only recheck their condition, calling
  /// GenericFunctionsScript.Medal on every update made while that condition holds.
  /// </summary>
  private void updateMedal(Medal aMedal, int aValue, String aString)
  {
    switch (aMedal)
    {
    case MedalsManager.Medal.ALL_TRACKS:
    case MedalsManager.Medal.ALL_CARS:
    case MedalsManager.Medal.ALL_SKINS:
      if (isMedalObtained(aMedal))
        GenericFunctionsScript.Medal((int)aMedal);
      break;

    case MedalsManager.Medal.ALL_HIDDEN_PACKAGES:
      if (isMedalObtained(aMedal))
      {
        Debug.Log("Already obtained medal " + (int)aMedal);
        return;
      }
      if (aString == String.Empty)
        throw new UnityException("Congratulations, you called updateMedal with the wrong parameter type! Call it with type string");

      // The key is appended without a duplicate check, so the same key added twice counts twice
      // toward the total.
      pGlobals.globalsText["ObtainedHiddenPackages"].l.Add(new DicEntry(aString));
      // Repeats the isMedalObtained comparison after the append, so the call that adds the last
      // package is the one that awards the medal.
      if (pGlobals.globalsText["ObtainedHiddenPackages"].l.Count - 1 ==
          pGlobals.sharedText["HiddenPackages"].d.Count)
        GenericFunctionsScript.Medal((int)aMedal);
      break;

    case MedalsManager.Medal.OBTAIN_MONEY:
      if (isMedalObtained(aMedal))
      {
        Debug.Log("Already obtained medal " + (int)aMedal);
        return;
      }
      // Rejects the -999 sentinel from the string overloads. Zero is accepted.
      if (aValue <= -1)
        throw new UnityException("Congratulations, you called updateMedal with the wrong parameter type! Call it with type int");

      //only update it when a higher value is encountered
      if (pGlobals.globalsText["MedalProgression"].l[(int)aMedal].i < aValue)
      {
        // Example: with target 1000 and 400 stored, an aValue of 1200 stores 1200, then the cap
        // below lowers it to 1000 and awards the medal. An aValue of 300 changes nothing.
        pGlobals.globalsText["MedalProgression"].l[(int)aMedal].i = aValue;
        if (pGlobals.globalsText["MedalProgression"].l[(int)aMedal].i >=
            pGlobals.sharedText["Medals"].d["ObtainMoney"].i)
        {
          //cap the maximum value to the designated maximum
          pGlobals.globalsText["MedalProgression"].l[(int)aMedal].i =
            pGlobals.sharedText["Medals"].d["ObtainMoney"].i;
          GenericFunctionsScript.Medal((int)aMedal);
        }
      }
      break;

    case MedalsManager.Medal.FIREWORKS:
    case MedalsManager.Medal.OPPONENTS:
      if (isMedalObtained(aMedal))
      {
        Debug.Log("Already obtained medal " + (int)aMedal);
        return;
      }

      // Each call adds exactly one, whatever aValue or aString hold. The already-obtained return
      // above stops the counter once the target is met.
      pGlobals.globalsText["MedalProgression"].l[(int)aMedal].i++;
      if (isMedalObtained(aMedal))
        GenericFunctionsScript.Medal((int)aMedal);
      break;

    case MedalsManager.Medal.TRACKSEASY:
    case MedalsManager.Medal.TRACKSMEDIUM:
    case MedalsManager.Medal.TRACKSHARD:
      // Rechecks counts kept elsewhere. Both arguments are ignored.
      if (isMedalObtained(aMedal))
        GenericFunctionsScript.Medal((int)aMedal);
      break;
    }
  }

  /// <summary>
  /// Sums the skin-list sizes of 24 cars. The cheat fills 23 of them with four entries and Panini
  /// with three, giving 95.
  /// </summary>
  private int countAllUnlockedSkins()
  {
    return pGlobals.globalsText["ADPSkins"].l.Count +
      pGlobals.globalsText["Baja4ASkins"].l.Count + pGlobals.globalsText["Baja1000Skins"].l.Count +
      pGlobals.globalsText["BajaBeetleSkins"].l.Count + pGlobals.globalsText["BigTruckSkins"].l.Count +
      pGlobals.globalsText["CamaroSkins"].l.Count + pGlobals.globalsText["ChevyNovaSkins"].l.Count +
      pGlobals.globalsText["ChisaiSkins"].l.Count + pGlobals.globalsText["EldoradoSkins"].l.Count +
      pGlobals.globalsText["HotRodSkins"].l.Count + pGlobals.globalsText["HummerSkins"].l.Count +
      pGlobals.globalsText["IceCreamTruckSkins"].l.Count + pGlobals.globalsText["MonsterTruckSkins"].l.Count +
      pGlobals.globalsText["MurcielagoSkins"].l.Count + pGlobals.globalsText["PaikerSkins"].l.Count +
      pGlobals.globalsText["PaniniSkins"].l.Count + pGlobals.globalsText["PoliceSkins"].l.Count +
      pGlobals.globalsText["R53Skins"].l.Count + pGlobals.globalsText["RebelSkins"].l.Count +
      pGlobals.globalsText["SchoolbusSkins"].l.Count + pGlobals.globalsText["SunstormSkins"].l.Count +
      pGlobals.globalsText["T1Skins"].l.Count + pGlobals.globalsText["TaxiSkins"].l.Count +
      pGlobals.globalsText["ViceSkins"].l.Count;
  }

  /// <summary>
  /// "Easy" returns the unlocked-track count directly. Any other difficulty walks from
  /// Track{AllTracks}Unlocked down to Track1Unlocked and counts entries whose s equals the
  /// difficulty, so a track listing "Hard" twice counts twice. With AllTracks at 0 the loop never
  /// runs and the result is 0.
  /// </summary>
  private int countUnlockedTracks(String aDifficulty)
  {
    if (aDifficulty == "Easy")
      return pGlobals.globalsText["UnlockedTracks"].l.Count;

    int iUnlockedTracks = 0;
    // Example: with AllTracks at 3, the loop reads Track3Unlocked, Track2Unlocked and
    // Track1Unlocked in that order.
    for (int i = pGlobals.sharedText["Medals"].d["AllTracks"].i; i >= 1; --i)
      foreach (DicEntry d in pGlobals.globalsText["Track" + i + "Unlocked"].l)
        if (d.s == aDifficulty)
          ++iUnlockedTracks;

    return iUnlockedTracks;
  }
  
  #region cheat --> unlock everything but one item, so unlocking that item gives

  #region skins

  /// <summary>
  /// Sets the unlocked tracks to Track1 to Track5 and replaces any existing list.
  /// </summary>
  private void UnlockAllTracksExceptTrack6()
  {
    DicEntry[] track = { new DicEntry("Track1"), new DicEntry("Track2"), 
      new DicEntry("Track3"), new DicEntry("Track4"), new DicEntry("Track5") };
    // The new list replaces the old one, discarding any tracks unlocked before and leaving five
    // entries.
    pGlobals.globalsText["UnlockedTracks"].l = new List<DicEntry>(track);
  }

  /// <summary>
  /// Lists 23 cars, every car that has a skin list except MonsterTruck, and replaces the
  /// unlocked-car list with them.
  /// </summary>
  private void UnlockAllCarsExceptMonsterTruck()
  {
    List<DicEntry> cars = new List<DicEntry>();
    cars.Add(new DicEntry("ADP"));
    cars.Add(new DicEntry("Baja4A"));
    cars.Add(new DicEntry("Baja1000"));
    cars.Add(new DicEntry("BajaBeetle"));
    cars.Add(new DicEntry("BigTruck"));
    cars.Add(new DicEntry("Camaro"));
    cars.Add(new DicEntry("ChevyNova"));
    cars.Add(new DicEntry("Chisai"));
    cars.Add(new DicEntry("Eldorado"));
    cars.Add(new DicEntry("HotRod"));
    cars.Add(new DicEntry("Hummer"));
    cars.Add(new DicEntry("IceCreamTruck"));
    cars.Add(new DicEntry("Murcielago"));
    cars.Add(new DicEntry("Paiker"));
    cars.Add(new DicEntry("Panini"));
    cars.Add(new DicEntry("Police"));
    cars.Add(new DicEntry("R53"));
    cars.Add(new DicEntry("Rebel"));
    cars.Add(new DicEntry("Schoolbus"));
    cars.Add(new DicEntry("Sunstorm"));
    cars.Add(new DicEntry("T1"));
    cars.Add(new DicEntry("Taxi"));
    cars.Add(new DicEntry("Vice"));
    pGlobals.globalsText["UnlockedCars"].l = cars;
  }

  private void UnlockAllSkinsExceptPaniniSkin4()
  {
    // Each key below gets its own new list built from these arrays, so a later Add to one car's
    // list does not change another's.
    DicEntry[] fourSkins =
      { new DicEntry(1), new DicEntry(2), new DicEntry(3), new DicEntry(4) };
    DicEntry[] threeSkins = { new DicEntry(1), new DicEntry(2), new DicEntry(3) };

    pGlobals.globalsText["ADPSkins"].l = new List<DicEntry>(fourSkins);
    pGlobals.globalsText["Baja4ASkins"].l = new List<DicEntry>(fourSkins);
    pGlobals.globalsText["Baja1000Skins"].l = new List<DicEntry>(fourSkins);
    pGlobals.globalsText["BajaBeetleSkins"].l = new List<DicEntry>(fourSkins);
    pGlobals.globalsText["BigTruckSkins"].l = new List<DicEntry>(fourSkins);
    pGlobals.globalsText["CamaroSkins"].l = new List<DicEntry>(fourSkins);
    pGlobals.globalsText["ChevyNovaSkins"].l = new List<DicEntry>(fourSkins);
    pGlobals.globalsText["ChisaiSkins"].l = new List<DicEntry>(fourSkins);
    pGlobals.globalsText["EldoradoSkins"].l = new List<DicEntry>(fourSkins);
    pGlobals.globalsText["HotRodSkins"].l = new List<DicEntry>(fourSkins);
    pGlobals.globalsText["HummerSkins"].l = new List<DicEntry>(fourSkins);
    pGlobals.globalsText["IceCreamTruckSkins"].l = new List<DicEntry>(fourSkins);
    pGlobals.globalsText["MonsterTruckSkins"].l = new List<DicEntry>(fourSkins);
    pGlobals.globalsText["MurcielagoSkins"].l = new List<DicEntry>(fourSkins);
    pGlobals.globalsText["PaikerSkins"].l = new List<DicEntry>(fourSkins);
    // Panini gets three skins instead of four, making the total one below a full set of four per
    // car.
    pGlobals.globalsText["PaniniSkins"].l = new List<DicEntry>(threeSkins);
    pGlobals.globalsText["PoliceSkins"].l = new List<DicEntry>(fourSkins);
    pGlobals.globalsText["R53Skins"].l = new List<DicEntry>(fourSkins);
    pGlobals.globalsText["RebelSkins"].l = new List<DicEntry>(fourSkins);
    pGlobals.globalsText["SchoolbusSkins"].l = new List<DicEntry>(fourSkins);
    pGlobals.globalsText["SunstormSkins"].l = new List<DicEntry>(fourSkins);
    pGlobals.globalsText["T1Skins"].l = new List<DicEntry>(fourSkins);
    pGlobals.globalsText["TaxiSkins"].l = new List<DicEntry>(fourSkins);
    pGlobals.globalsText["ViceSkins"].l = new List<DicEntry>(fourSkins);
  }

  #endregion

  #region hidden packages

  private void UnlockAllHiddenPackagesExceptT5P1()
  {
    // Starts from an empty list, so packages obtained earlier are dropped.
    pGlobals.globalsText["ObtainedHiddenPackages"].l = new List<DicEntry>();

    //we need to keep one item in ObtainedHiddenPackages for an obscure reason...
    pGlobals.globalsText["ObtainedHiddenPackages"].l.Add(new DicEntry("KEEP"));

    // Adds every defined package key except T5P1 after the placeholder. The count minus one is
    // then the package total minus one whenever T5P1 is defined.
    foreach (KeyValuePair<String, DicEntry> pair in
             pGlobals.sharedText["HiddenPackages"].d)
    {
      if (pair.Key == "T5P1")
        continue;

      pGlobals.globalsText["ObtainedHiddenPackages"].l.Add(
        new DicEntry(pair.Key));
    }
  }

  #endregion

  #endregion
}
