/*
 * Builds a fixed catalogue of object groups. GetObjectsGroups creates a new outer list, appends 25
 * inner lists of ObjectItem entries in the order they are written, and returns it. Each entry is
 * either a null or an ObjectItem built from Obstacle.Type(), Star.Type() or
 * SpeedBoosterDown.Type() plus two integer arguments. Nothing is cached or shared, so every call
 * allocates fresh lists, and a caller can change what it gets without affecting later calls.
 * Callers that index into the result see positions 0 to 24, and these match the local variable
 * numbers only up to groups21.
 */
using System.Collections.Generic;

/// <summary>
/// Objects groups.
/// </summary>
public class ObjectsGroups
{
	/// <summary>
	/// Gets the objects groups.
	/// </summary>
	/// <returns>The objects groups.</returns>
	public static List<List<ObjectItem>> GetObjectsGroups()
	{
		// The outer list's index order is the order of the Add calls below, so moving a block
		// changes the index of every group after it.
		List<List<ObjectItem>> result = new List<List<ObjectItem>>();

		// Group 0: the loop adds eight Obstacle items whose third argument runs 0 to 7, then one
		// Star and one SpeedBoosterDown, for ten entries in all.
		List<ObjectItem> objectItemGroups0 = new List<ObjectItem>();
		for (int i = 0; i < 8; i++) 
		{
			// The loop counter i is passed as the third argument, so the eight obstacles get the
			// distinct values 0, 1, 2 and so on up to 7.
			objectItemGroups0.Add(new ObjectItem(Obstacle.Type(), 1, i));
		}

		objectItemGroups0.Add(new ObjectItem(Star.Type(), 1, 0));

		// SpeedBoosterDown.Type() is the only booster type used in any group here; no group adds
		// an up booster.
		objectItemGroups0.Add(new ObjectItem(SpeedBoosterDown.Type(), 1, 0));

		result.Add(objectItemGroups0);



		// Group 1: eight Obstacle items whose third argument is 0, then 7 down to 1, followed by
		// one SpeedBoosterDown and no Star.
		List<ObjectItem> groups1 = new List<ObjectItem> ();

		groups1.Add (new ObjectItem (Obstacle.Type(), 1, 0));
		groups1.Add (new ObjectItem (Obstacle.Type(), 1, 7));
		groups1.Add (new ObjectItem (Obstacle.Type(), 1, 6));
		groups1.Add (new ObjectItem (Obstacle.Type(), 1, 5));
		groups1.Add (new ObjectItem (Obstacle.Type(), 1, 4));
		groups1.Add (new ObjectItem (Obstacle.Type(), 1, 3));
		groups1.Add (new ObjectItem (Obstacle.Type(), 1, 2));
		groups1.Add (new ObjectItem (Obstacle.Type(), 1, 1));
		groups1.Add (new ObjectItem (SpeedBoosterDown.Type(), 1, 0));


		result.Add (groups1);

		// Group 2: Obstacle items with second argument 6 and third argument alternating 0 and 2,
		// each followed by a null, then a Star and a SpeedBoosterDown, ten entries.
		List<ObjectItem> groups2 = new List<ObjectItem> ();

		groups2.Add (new ObjectItem (Obstacle.Type(), 6, 0));
		// Nulls are real list elements, so Count includes them and any code reading an entry has
		// to handle null.
		groups2.Add (null);
		groups2.Add (new ObjectItem (Obstacle.Type(), 6, 2));
		groups2.Add (null);
		groups2.Add (new ObjectItem (Obstacle.Type(), 6, 0));
		groups2.Add (null);
		groups2.Add (new ObjectItem (Obstacle.Type(), 6, 2));
		groups2.Add (null);

		groups2.Add (new ObjectItem (Star.Type(), 1,  0));
		groups2.Add (new ObjectItem (SpeedBoosterDown.Type(), 1, 0));

		result.Add (groups2);


		// Group 3 repeats the group 2 layout with second argument 3 and third arguments 0 and 1,
		// and ends with a Star only, nine entries.
		List<ObjectItem> groups3 = new List<ObjectItem> ();

		groups3.Add (new ObjectItem (Obstacle.Type(), 3, 0));
		groups3.Add (null);
		groups3.Add (new ObjectItem (Obstacle.Type(), 3, 1));
		groups3.Add (null);
		groups3.Add (new ObjectItem (Obstacle.Type(), 3, 0));
		groups3.Add (null);
		groups3.Add (new ObjectItem (Obstacle.Type(), 3, 1));
		groups3.Add (null);

		groups3.Add (new ObjectItem (Star.Type(), 1, 0));

		result.Add (groups3);

		// Group 4: five Obstacle items with second argument 4 and third argument stepping 0 to 4,
		// each followed by a null, then one Star and two SpeedBoosterDown items, thirteen entries.
		List<ObjectItem> groups4 = new List<ObjectItem> ();

		groups4.Add (new ObjectItem (Obstacle.Type(), 4, 0));
		groups4.Add (null);
		groups4.Add (new ObjectItem (Obstacle.Type(), 4, 1));
		groups4.Add (null);
		groups4.Add (new ObjectItem (Obstacle.Type(), 4, 2));
		groups4.Add (null);
		groups4.Add (new ObjectItem (Obstacle.Type(), 4, 3));
		groups4.Add (null);
		groups4.Add (new ObjectItem (Obstacle.Type(), 4, 4));
		groups4.Add (null);

		groups4.Add (new ObjectItem (Star.Type(), 1, 6));

		groups4.Add (new ObjectItem (SpeedBoosterDown.Type(), 1, 5));
		groups4.Add (new ObjectItem (SpeedBoosterDown.Type(), 1, 7));


		result.Add (groups4);



		// Group 5 follows group 4 but with third arguments 0, 7, 6, 5, 4 and no SpeedBoosterDown,
		// eleven entries.
		List<ObjectItem> groups5 = new List<ObjectItem> ();

		groups5.Add (new ObjectItem (Obstacle.Type(), 4, 0));
		groups5.Add (null);
		groups5.Add (new ObjectItem (Obstacle.Type(), 4, 7));
		groups5.Add (null);
		groups5.Add (new ObjectItem (Obstacle.Type(), 4, 6));
		groups5.Add (null);
		groups5.Add (new ObjectItem (Obstacle.Type(), 4, 5));
		groups5.Add (null);
		groups5.Add (new ObjectItem (Obstacle.Type(), 4, 4));
		groups5.Add (null);

		groups5.Add (new ObjectItem (Star.Type(), 1, 6));

		result.Add (groups5);


		// Group 6 has no nulls: Obstacle items with second argument 2 at third arguments 0 to 3, a
		// SpeedBoosterDown and a Star both at 3, then obstacles at 4 to 7.
		List<ObjectItem> groups6 = new List<ObjectItem> ();

		groups6.Add (new ObjectItem (Obstacle.Type(), 2, 0));
		groups6.Add (new ObjectItem (Obstacle.Type(), 2, 1));
		groups6.Add (new ObjectItem (Obstacle.Type(), 2, 2));
		groups6.Add (new ObjectItem (Obstacle.Type(), 2, 3));

		groups6.Add (new ObjectItem (SpeedBoosterDown.Type(), 1, 3));
		groups6.Add (new ObjectItem (Star.Type(), 1, 3));

		groups6.Add (new ObjectItem (Obstacle.Type(), 2, 4));
		groups6.Add (new ObjectItem (Obstacle.Type(), 2, 5));
		groups6.Add (new ObjectItem (Obstacle.Type(), 2, 6));
		groups6.Add (new ObjectItem (Obstacle.Type(), 2, 7));


		result.Add (groups6);


		// Group 7: three Obstacle items with third arguments 0, 1, 2, a Star with third argument
		// 3, and a trailing null.
		List<ObjectItem> groups7 = new List<ObjectItem> ();

		groups7.Add (new ObjectItem (Obstacle.Type(), 6, 0));
		groups7.Add (new ObjectItem (Obstacle.Type(), 6, 1));
		groups7.Add (new ObjectItem (Obstacle.Type(), 6, 2));
		groups7.Add (new ObjectItem (Star.Type(), 1, 3));
		groups7.Add (null);


		result.Add (groups7);

		// Group 8 mirrors group 7 with third arguments 0, 7, 6 and the Star at 5.
		List<ObjectItem> groups8 = new List<ObjectItem> ();

		groups8.Add (new ObjectItem (Obstacle.Type(), 6, 0));
		groups8.Add (new ObjectItem (Obstacle.Type(), 6, 7));
		groups8.Add (new ObjectItem (Obstacle.Type(), 6, 6));
		groups8.Add (new ObjectItem (Star.Type(), 1, 5));
		groups8.Add (null);

		result.Add (groups8);

		// Group 9, eleven entries: obstacles with second argument 5 at third arguments 0, 0, 0, 7,
		// a Star at 6, then 5, 4, 4, 4, a SpeedBoosterDown at 4 and a trailing null.
		List<ObjectItem> groups9 = new List<ObjectItem> ();

		groups9.Add (new ObjectItem (Obstacle.Type(), 5, 0));
		groups9.Add (new ObjectItem (Obstacle.Type(), 5, 0));
		groups9.Add (new ObjectItem (Obstacle.Type(), 5, 0));
		groups9.Add (new ObjectItem (Obstacle.Type(), 5, 7));
		groups9.Add (new ObjectItem (Star.Type(), 1, 6));
		groups9.Add (new ObjectItem (Obstacle.Type(), 5, 5));
		groups9.Add (new ObjectItem (Obstacle.Type(), 5, 4));
		groups9.Add (new ObjectItem (Obstacle.Type(), 5, 4));
		groups9.Add (new ObjectItem (Obstacle.Type(), 5, 4));

		groups9.Add (new ObjectItem (SpeedBoosterDown.Type(), 1, 4));

		groups9.Add (null);

		result.Add (groups9);


		// Group 10 uses third arguments 0, 0, 0, 1, a Star at 2, then 3, 4, 4, 4, and a trailing
		// null, with no SpeedBoosterDown, ten entries.
		List<ObjectItem> groups10 = new List<ObjectItem> ();

		groups10.Add (new ObjectItem (Obstacle.Type(), 5, 0));
		groups10.Add (new ObjectItem (Obstacle.Type(), 5, 0));
		groups10.Add (new ObjectItem (Obstacle.Type(), 5, 0));
		groups10.Add (new ObjectItem (Obstacle.Type(), 5, 1));
		groups10.Add (new ObjectItem (Star.Type(), 1, 2));
		groups10.Add (new ObjectItem (Obstacle.Type(), 5, 3));
		groups10.Add (new ObjectItem (Obstacle.Type(), 5, 4));
		groups10.Add (new ObjectItem (Obstacle.Type(), 5, 4));
		groups10.Add (new ObjectItem (Obstacle.Type(), 5, 4));
		groups10.Add (null);

		result.Add (groups10);

		// Group 11: Obstacle items with second argument 10 at third arguments 0, 2, 4, 6, with two
		// nulls after the first and one null after each of the others, nine entries.
		List<ObjectItem> groups11 = new List<ObjectItem> ();

		groups11.Add (new ObjectItem (Obstacle.Type(), 10, 0));
		groups11.Add (null);
		groups11.Add (null);
		groups11.Add (new ObjectItem (Obstacle.Type(), 10, 2));
		groups11.Add (null);
		groups11.Add (new ObjectItem (Obstacle.Type(), 10, 4));
		groups11.Add (null);
		groups11.Add (new ObjectItem (Obstacle.Type(), 10, 6));
		groups11.Add( null );

		result.Add (groups11);

		// Group 12 keeps the group 11 layout but orders the later third arguments 6, 4, 2.
		List<ObjectItem> groups12 = new List<ObjectItem> ();

		groups12.Add (new ObjectItem (Obstacle.Type(), 10, 0));
		groups12.Add (null);
		groups12.Add (null);
		groups12.Add (new ObjectItem (Obstacle.Type(), 10, 6));
		groups12.Add (null);
		groups12.Add (new ObjectItem (Obstacle.Type(), 10, 4));
		groups12.Add (null);

		groups12.Add (new ObjectItem (Obstacle.Type(), 10, 2));
		groups12.Add (null);

		result.Add (groups12);

		// Group 13: nine Obstacle items and no nulls, mixing second arguments 1 and 2, with third
		// arguments 0, 1, 2, 0, 2, 3, 5, 6, 7.
		List<ObjectItem> groups13 = new List<ObjectItem> ();

		groups13.Add (new ObjectItem (Obstacle.Type(), 1, 0));
		groups13.Add (new ObjectItem (Obstacle.Type(), 2, 1));
		groups13.Add (new ObjectItem (Obstacle.Type(), 1, 2));
		groups13.Add (new ObjectItem (Obstacle.Type(), 2, 0));
		groups13.Add (new ObjectItem (Obstacle.Type(), 1, 2));
		groups13.Add (new ObjectItem (Obstacle.Type(), 1, 3));
		groups13.Add (new ObjectItem (Obstacle.Type(), 2, 5));
		groups13.Add (new ObjectItem (Obstacle.Type(), 1, 6));
		groups13.Add (new ObjectItem (Obstacle.Type(), 1, 7));

		result.Add (groups13);

		// Group 14: every third argument is 0 and the second arguments alternate 3 and 4, with a
		// null after each of the first two items, eight entries.
		List<ObjectItem> groups14 = new List<ObjectItem> ();

		groups14.Add (new ObjectItem (Obstacle.Type(), 3, 0));
		groups14.Add (null);
		groups14.Add (new ObjectItem (Obstacle.Type(), 4, 0));
		groups14.Add (null);
		groups14.Add (new ObjectItem (Obstacle.Type(), 3, 0));
		groups14.Add (new ObjectItem (Obstacle.Type(), 4, 0));
		groups14.Add (new ObjectItem (Obstacle.Type(), 3, 0));
		groups14.Add (new ObjectItem (Obstacle.Type(), 4, 0));

		result.Add (groups14);


		// Group 15: obstacles with second argument 3, three at third argument 0, a null, 1 to 3, a
		// null, then three at 4, eleven entries and no Star.
		List<ObjectItem> groups15 = new List<ObjectItem> ();

		groups15.Add (new ObjectItem (Obstacle.Type(), 3, 0));
		groups15.Add (new ObjectItem (Obstacle.Type(), 3, 0));
		groups15.Add (new ObjectItem (Obstacle.Type(), 3, 0));
		groups15.Add (null);
		groups15.Add (new ObjectItem (Obstacle.Type(), 3, 1));
		groups15.Add (new ObjectItem (Obstacle.Type(), 3, 2));
		groups15.Add (new ObjectItem (Obstacle.Type(), 3, 3));
		groups15.Add (null);
		groups15.Add (new ObjectItem (Obstacle.Type(), 3, 4));
		groups15.Add (new ObjectItem (Obstacle.Type(), 3, 4));
		groups15.Add (new ObjectItem (Obstacle.Type(), 3, 4));

		result.Add (groups15);


		// Group 16 interleaves second arguments 6 and 2 across third arguments 0, 1 and 2, with a
		// Star at 1 and nulls between them, fifteen entries.
		List<ObjectItem> groups16 = new List<ObjectItem> ();

		groups16.Add (new ObjectItem (Obstacle.Type(), 6, 0));
		groups16.Add (new ObjectItem (Obstacle.Type(), 2, 0));
		groups16.Add (null);
		groups16.Add (new ObjectItem (Obstacle.Type(), 6, 0));
		groups16.Add (null);
		groups16.Add (new ObjectItem (Obstacle.Type(), 6, 1));
		groups16.Add (new ObjectItem (Obstacle.Type(), 2, 1));
		groups16.Add (new ObjectItem (Star.Type(), 1, 1));
		groups16.Add (new ObjectItem (Obstacle.Type(), 6, 1));
		groups16.Add (null);
		groups16.Add (new ObjectItem (Obstacle.Type(), 6, 2));
		groups16.Add (null);
		groups16.Add (new ObjectItem (Obstacle.Type(), 2, 2));
		groups16.Add (null);
		groups16.Add (new ObjectItem (Obstacle.Type(), 6, 2));


		result.Add (groups16);




		// Group 17: obstacles with second argument 9 in runs of three at third arguments 0, 4 and
		// 0, separated by nulls, with a Star at 0 just before the second null, twelve entries.
		List<ObjectItem> groups17 = new List<ObjectItem> ();

		groups17.Add (new ObjectItem (Obstacle.Type(), 9, 0));
		groups17.Add (new ObjectItem (Obstacle.Type(), 9, 0));
		groups17.Add (new ObjectItem (Obstacle.Type(), 9, 0));
		groups17.Add (null);
		groups17.Add (new ObjectItem (Obstacle.Type(), 9, 4));
		groups17.Add (new ObjectItem (Obstacle.Type(), 9, 4));
		groups17.Add (new ObjectItem (Obstacle.Type(), 9, 4));
		groups17.Add (new ObjectItem (Star.Type(), 1, 0));
		groups17.Add (null);
		groups17.Add (new ObjectItem (Obstacle.Type(), 9, 0));
		groups17.Add (new ObjectItem (Obstacle.Type(), 9, 0));
		groups17.Add (new ObjectItem (Obstacle.Type(), 9, 0));


		result.Add (groups17);

		// Group 18 is symmetric around its Star: third arguments 0, 0, 0, 1, 2, 3, the Star at 4,
		// then 3, 2, 1, 0, 0, 0. Every obstacle has second argument 6.
		List<ObjectItem> groups18 = new List<ObjectItem> ();

		groups18.Add (new ObjectItem (Obstacle.Type(), 6, 0));
		groups18.Add (new ObjectItem (Obstacle.Type(), 6, 0));
		groups18.Add (new ObjectItem (Obstacle.Type(), 6, 0));
		groups18.Add (new ObjectItem (Obstacle.Type(), 6, 1));
		groups18.Add (new ObjectItem (Obstacle.Type(), 6, 2));
		groups18.Add (new ObjectItem (Obstacle.Type(), 6, 3));
		groups18.Add (new ObjectItem (Star.Type(), 1, 4));
		groups18.Add (new ObjectItem (Obstacle.Type(), 6, 3));
		groups18.Add (new ObjectItem (Obstacle.Type(), 6, 2));
		groups18.Add (new ObjectItem (Obstacle.Type(), 6, 1));
		groups18.Add (new ObjectItem (Obstacle.Type(), 6, 0));
		groups18.Add (new ObjectItem (Obstacle.Type(), 6, 0));
		groups18.Add (new ObjectItem (Obstacle.Type(), 6, 0));

		result.Add (groups18);


		// Group 19: five obstacles with second argument 5 at third arguments 0, 1, 3, 1, 0, then a
		// Star at 4.
		List<ObjectItem> groups19 = new List<ObjectItem> ();

		groups19.Add (new ObjectItem (Obstacle.Type(), 5, 0));
		groups19.Add (new ObjectItem (Obstacle.Type(), 5, 1));
		groups19.Add (new ObjectItem (Obstacle.Type(), 5, 3));
		groups19.Add (new ObjectItem (Obstacle.Type(), 5, 1));
		groups19.Add (new ObjectItem (Obstacle.Type(), 5, 0));

		groups19.Add (new ObjectItem (Star.Type(), 1, 4));

		result.Add (groups19);


		// Group 20: nine obstacles with second argument 10 alternating third arguments 0 and 4,
		// with a single 1 in fifth place, then a Star at 2.
		List<ObjectItem> groups20 = new List<ObjectItem> ();

		groups20.Add (new ObjectItem (Obstacle.Type(), 10, 0));
		groups20.Add (new ObjectItem (Obstacle.Type(), 10, 4));
		groups20.Add (new ObjectItem (Obstacle.Type(), 10, 0));
		groups20.Add (new ObjectItem (Obstacle.Type(), 10, 4));
		groups20.Add (new ObjectItem (Obstacle.Type(), 10, 1));
		groups20.Add (new ObjectItem (Obstacle.Type(), 10, 4));
		groups20.Add (new ObjectItem (Obstacle.Type(), 10, 0));
		groups20.Add (new ObjectItem (Obstacle.Type(), 10, 4));
		groups20.Add (new ObjectItem (Obstacle.Type(), 10, 0));
		groups20.Add (new ObjectItem (Star.Type(), 1, 2));

		result.Add (groups20);


		// Group 21: pairs of obstacles at third arguments 0 to 3 with second arguments 1, 3, 3, 1,
		// then a SpeedBoosterDown at 4 and single obstacles at 4 to 7.
		List<ObjectItem> groups21 = new List<ObjectItem> ();

		groups21.Add (new ObjectItem (Obstacle.Type(), 1, 0));
		groups21.Add (new ObjectItem (Obstacle.Type(), 1, 0));
		groups21.Add (new ObjectItem (Obstacle.Type(), 3, 1));
		groups21.Add (new ObjectItem (Obstacle.Type(), 3, 1));
		groups21.Add (new ObjectItem (Obstacle.Type(), 3, 2));
		groups21.Add (new ObjectItem (Obstacle.Type(), 3, 2));
		groups21.Add (new ObjectItem (Obstacle.Type(), 1, 3));
		groups21.Add (new ObjectItem (Obstacle.Type(), 1, 3));
		groups21.Add (new ObjectItem (SpeedBoosterDown.Type(), 1, 4));

		groups21.Add (new ObjectItem (Obstacle.Type(), 1, 4));
		groups21.Add (new ObjectItem (Obstacle.Type(), 1, 5));
		groups21.Add (new ObjectItem (Obstacle.Type(), 1, 6));
		groups21.Add (new ObjectItem (Obstacle.Type(), 1, 7));


		result.Add (groups21);

		// There is no groups22, so this list lands at index 22 of the result, with groups24 and
		// groupslast at 23 and 24. It has a Star between two SpeedBoosterDown items, set among
		// obstacles with second argument 10.
		List<ObjectItem> groups23 = new List<ObjectItem> ();

		groups23.Add (new ObjectItem (Obstacle.Type(), 10, 0));
		groups23.Add (null);
		groups23.Add (new ObjectItem (Obstacle.Type(), 10, 2));
		groups23.Add (null);
		groups23.Add (new ObjectItem (Obstacle.Type(), 10, 4));
		groups23.Add (new ObjectItem (SpeedBoosterDown.Type(), 1, 5));
		groups23.Add (new ObjectItem (Star.Type(), 1, 5));
		groups23.Add (new ObjectItem (SpeedBoosterDown.Type(), 1, 6));
		groups23.Add (new ObjectItem (Obstacle.Type(), 10,  6));
		groups23.Add (null);
		groups23.Add (new ObjectItem (Obstacle.Type(), 10, 0));

		result.Add (groups23);

		// The group at index 23 has obstacles with second argument 11 at third arguments 0, 1, 2,
		// 4, 5, 7, interleaved with nulls, two Stars and one SpeedBoosterDown, twelve entries.
		List<ObjectItem> groups24 = new List<ObjectItem> ();

		groups24.Add (new ObjectItem (Obstacle.Type(), 11, 0));
		groups24.Add (null);
		groups24.Add (new ObjectItem (Obstacle.Type(), 11, 1));
		groups24.Add (new ObjectItem (Star.Type(), 1, 1));
		groups24.Add (new ObjectItem (Obstacle.Type(), 11, 2));
		groups24.Add (null);
		groups24.Add (new ObjectItem (Obstacle.Type(), 11, 4));
		groups24.Add (new ObjectItem (Star.Type(), 1, 4));
		groups24.Add (new ObjectItem (Obstacle.Type(), 11, 5));
		groups24.Add (new ObjectItem (SpeedBoosterDown.Type(), 1, 6));
		groups24.Add (new ObjectItem (Obstacle.Type(), 11, 7));
		groups24.Add (null);


		result.Add (groups24);
		// The last group, index 24, has six entries that equal the first six of the group above.
		List<ObjectItem> groupslast = new List<ObjectItem> ();

		groupslast.Add (new ObjectItem (Obstacle.Type(), 11, 0));
		groupslast.Add (null);
		groupslast.Add (new ObjectItem (Obstacle.Type(), 11, 1));
		groupslast.Add (new ObjectItem (Star.Type(), 1, 1));
		groupslast.Add (new ObjectItem (Obstacle.Type(), 11, 2));
		groupslast.Add (null);

		result.Add (groupslast);


		// Returns 25 groups, so any caller that picks a group by position depends on this count
		// and order.
		return result;
	}
}
