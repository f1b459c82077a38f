/*
 * Holds the database address and credential that GameOverFireBaseController passes to
 * Firebase.CreateNew.
 */
using UnityEngine;

public class FirebaseModel
{
	public const string URL = "scores-db.example";
    public const string SECRET = "YOUR_FIREBASE_SECRET";
}
