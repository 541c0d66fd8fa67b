using UnityEngine;
using System;
using CodeStage.AntiCheat.ObscuredTypes;
using System.Collections.Generic;

public class DeckCreator : MonoBehaviour {
	
	public GameController GC;

	private List<string> cardLabels = new List<string>( new string[] { "left", "left", "right", "right", "both", "any", "any", "left", "right", "non" });

	private List<string> cardTypes = new List<string>( new string[] { "circle", "square" ,"triangle", "x" });

	private List<string> cardValues = new List<string>( new string[] { "1", "1", "1", "1", "1", "1", "1", "1", "1", "1" });



	private List<string> cardLabelTypes = new List<string>( new string[] { "circle", "circle", "square", "square", "triangle", "triangle", "x", "x", "skull", "skull" });


	public List<string> ShuffleDeck (List<string> aList) {

		List<string> list = new List <string>();
		while (aList.Count > 0) {
			var randIndex = UnityEngine.Random.Range(0, aList.Count);
			if (ObscuredPrefs.GetString ("gameMode") == "daily") {
				randIndex = GC.seededRand.Next (0, aList.Count);
			}
			list.Add (aList [randIndex]);
			aList.RemoveAt (randIndex);
		}

		return list;

	}

	public List<string> ShuffleList (List<string> listToShuffle)
	{
		//Instantiate random number generator.  
		System.Random rng = new System.Random(UnityEngine.Random.Range(0, int.MaxValue));

		// Index of the element to swap with the current index.
		int randomIndex = 0;

		// Go through all values in a list.
		for (int currentIndex = 0 ; currentIndex < listToShuffle.Count ; currentIndex++)
		{
			// Using GC seeded rand if it's in daily mode
			if (ObscuredPrefs.GetString ("gameMode") == "daily") {
				randomIndex = currentIndex + (GC.seededRand.Next () % (listToShuffle.Count - currentIndex));
			} else {
				// Auto-generate a random index from zero to listToShuffle.Count. 
				// We subtract currentIndex, because we do not want to touch values
				// that we have processed.
				// Example:
				// On the first run we will have zero processed values, so we can
				// select any element from the complete array. On the second iteration,
				// the index may be zero or any larger number, because element with the zero
				// index is already in its place.
				randomIndex = currentIndex + (rng.Next() % (listToShuffle.Count - currentIndex));
			}
			// Save the value at the current index.
			string tempValue = listToShuffle[currentIndex];

			// Take a random value and move it to the current (processed index).
			listToShuffle[currentIndex] = listToShuffle[randomIndex];

			// Finally put the temporary index value back into the list into a random position. 
			listToShuffle [randomIndex] = tempValue;
		}

		return listToShuffle;
	}

	public void CreateDeck () {


		for (int i = 0; i < cardTypes.Count; i++) {
			List<string> tempCardLabels = new List<string>(cardLabels);

			List<string> tempCardLabelTypes = new List<string>(cardLabelTypes);

			List<string> tempCardValues = new List<string>(cardValues);

			tempCardLabels = ShuffleList(tempCardLabels);

			tempCardLabelTypes = ShuffleList(tempCardLabelTypes);

			tempCardValues = ShuffleList(tempCardValues);

			for (int j = 0; j < 10; j++) {
				var cardString = string.Empty;
				cardString += cardTypes[i];
				cardString += "/" + tempCardValues[0] + "#";
				tempCardValues.RemoveAt(0);
				cardString += tempCardLabels[0] + "/";
				var cardLabel = tempCardLabels[0];
				tempCardLabels.RemoveAt(0);
				if (cardLabel == "both") {
					cardString += tempCardLabelTypes[0] + "/";
					tempCardLabelTypes.RemoveAt(0);
					cardString += tempCardLabelTypes[0];
					tempCardLabelTypes.RemoveAt(0);
				} else if (cardLabel == "non") {
					cardString += "empty/empty";
				}else {
					cardString += tempCardLabelTypes[0] + "/empty";
					tempCardLabelTypes.RemoveAt(0);
				}

				switch (cardTypes[i]) {
				case "circle":
					GC.circleDeck.Add(cardString);
					break;
				case "square":
					GC.squareDeck.Add(cardString);
					break;
				case "triangle":
					GC.triangleDeck.Add(cardString);
					break;
				case "x":
					GC.xDeck.Add(cardString);
					break;
				}

			}
		}

		GC.circleDeck = ShuffleDeck(GC.circleDeck);
		GC.squareDeck = ShuffleDeck(GC.squareDeck);
		GC.triangleDeck = ShuffleDeck(GC.triangleDeck);
		GC.xDeck = ShuffleDeck(GC.xDeck);
	
		List<List<string>> deckList;

		deckList = new List<List<string>>( new List<string>[] {GC.circleDeck, GC.squareDeck, GC.triangleDeck, GC.xDeck});

		for (int i = 0; i < cardTypes.Count; i++) {
			if (ObscuredPrefs.GetString ("gameMode") == "daily") {
				deckList[i].Insert (GC.seededRand.Next (0, deckList [i].Count), "skull/1");
				deckList[i].Insert (GC.seededRand.Next (0, deckList [i].Count), "skull/2");
				deckList[i].Insert (GC.seededRand.Next (0, deckList [i].Count), "skull/3");
			} else {
				var randIndex = UnityEngine.Random.Range (0, deckList [i].Count);
				deckList [i].Insert (randIndex, "skull/1");
				randIndex = UnityEngine.Random.Range (0, deckList [i].Count);
				deckList [i].Insert (randIndex, "skull/2");
				randIndex = UnityEngine.Random.Range (0, deckList [i].Count);
				deckList [i].Insert (randIndex, "skull/3");
			}
		}

		if (ObscuredPrefs.GetString ("gameMode") != "tutorial") {
		
			GC.customerController.CreateNextCustomer ();
		} else {
			// Needs
			// circle/square
			// triangle/x
			GC.circleDeck[GC.circleDeck.Count-1] = "circle/1#non/empty/empty";
			GC.squareDeck[GC.squareDeck.Count-1] = "square/1#non/empty/empty";
			GC.triangleDeck[GC.triangleDeck.Count-1] = "triangle/1#non/empty/empty";
			GC.xDeck[GC.xDeck.Count-1] = "x/1#non/empty/empty";
			
			GC.circleDeck[GC.circleDeck.Count-2] = "circle/1#left/triangle/empty";
			GC.squareDeck[GC.squareDeck.Count-2] = "square/1#right/circle/empty";
			GC.triangleDeck[GC.triangleDeck.Count-2] = "triangle/1#left/x/empty";
			GC.xDeck[GC.xDeck.Count-2] = "x/1#any/square/empty";
			
			GC.circleDeck[GC.circleDeck.Count-3] = "circle/1#right/skull/empty";
			GC.squareDeck[GC.squareDeck.Count-3] = "square/1#left/skull/empty";
			GC.triangleDeck[GC.triangleDeck.Count-3] = "skull/2";
			GC.xDeck[GC.xDeck.Count-3] = "x/1#left/square/empty";
			
			GC.circleDeck[GC.circleDeck.Count-4] = "circle/1#left/x/empty";
			GC.squareDeck[GC.squareDeck.Count-4] = "square/1#left/triangle/empty";
			GC.triangleDeck[GC.triangleDeck.Count-4] = "triangle/1#non/empty/empty";
			GC.xDeck[GC.xDeck.Count-4] = "x/1#both/square/triangle";
			
			GC.circleDeck[GC.circleDeck.Count-5] = "circle/1#non/empty/empty";
			GC.squareDeck[GC.squareDeck.Count-5] = "square/1#left/x/empty";
			GC.triangleDeck[GC.triangleDeck.Count-5] = "triangle/1#right/circle/empty";
			GC.xDeck[GC.xDeck.Count-5] = "x/1#left/square/empty";
			
			GC.circleDeck[GC.circleDeck.Count-6] = "circle/1#left/x/empty";
			GC.squareDeck[GC.squareDeck.Count-6] = "square/1#right/triangle/empty";
			GC.triangleDeck[GC.triangleDeck.Count-6] = "triangle/1#left/x/empty";
			GC.xDeck[GC.xDeck.Count-6] = "x/1#both/square/x";
		}
	}


}
