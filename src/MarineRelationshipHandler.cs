/*
 * Keeps one rating record per pair of marines, holding romance, like and dislike values keyed by
 * the two serial numbers. InitializeMarineRelationships builds the list from a roster, or
 * AddRelationship appends entries one at a time; callers then find a pair with
 * GetRelationshipIndexBySerialNumbers and read or change its ratings by that index. Lookup is
 * order-sensitive, so a pair stored as A to B is not found as B to A. Thresholds turn ratings into
 * love, friend and hate states.
 */
using UnityEngine;
using System.Collections.Generic;

public class MarineRelationshipHandler {
    Unit[] marineRoster;

    // marine Pair : Rating
    public List<RelationshipRatings> relationshipRatings = new List<RelationshipRatings>();

    /// <summary>
    /// Love needs both romance values at 20, friendship needs like of 15, hate needs dislike of 10.
    /// Starting like is at most 2, so reaching 15 takes at least 13 SavedLife events.
    /// </summary>
    int loveThreshold = 20;
    int friendThreshold = 15;
    int hateThreshold = 10;

    public void InitializeMarineRelationships(Unit[] newMarineRoster)
    {
        marineRoster = newMarineRoster;
        int relationshipIndex = 0;

        // j starts after i, so each unordered pair is stored once with the earlier roster marine
        // as From: 4 marines give 6 entries, n give n(n-1)/2.
        for (int i = 0; i < marineRoster.Length; i++)
        {
            for (int j = i + 1; j < marineRoster.Length; j++)
            {
                if (i != j)
                {
                    // New entries are addressed by a counter from 0, so this expects an empty
                    // list, as after ClearRelationships; otherwise earlier entries are overwritten
                    // while the new ones stay blank.
                    relationshipRatings.Add(new RelationshipRatings());
                    relationshipRatings[relationshipIndex].marineSerialNumberFrom = marineRoster[i].gameObject.GetComponent<UnitClass>().serialNumber;
                    relationshipRatings[relationshipIndex].marineSerialNumberTo = marineRoster[j].gameObject.GetComponent<UnitClass>().serialNumber;
                    // Integer Random.Range excludes its upper bound: romance starts from -1 to 1,
                    // like and dislike from -2 to 2.
                    relationshipRatings[relationshipIndex].romanceRating = Random.Range(-1,2);
                    relationshipRatings[relationshipIndex].likeRating = Random.Range(-2,3);
                    relationshipRatings[relationshipIndex].dislikeRating = Random.Range(-2,3);
                    relationshipIndex++;
                }
            }
        }
    }
        
    public void AddRelationship(int marineSerialNumberFrom, int marineSerialNumberTo, 
                                int romanceRating, int likeRating, int dislikeRating)
    {
        RelationshipRatings newRelationship = new RelationshipRatings();
        newRelationship.marineSerialNumberFrom = marineSerialNumberFrom;
        newRelationship.marineSerialNumberTo = marineSerialNumberTo;
        newRelationship.romanceRating = romanceRating;
        newRelationship.likeRating = likeRating;
        newRelationship.dislikeRating = dislikeRating;
        relationshipRatings.Add(newRelationship);
    }

    public void ClearRelationships()
    {
        // Replaces the list with a new one rather than emptying it, so any reference held to the
        // old list still sees the old entries.
        relationshipRatings = new List<RelationshipRatings>();
    }

    public class RelationshipRatings
    {
        public int marineSerialNumberFrom;
        public int marineSerialNumberTo;
        public int romanceRating;
        public int likeRating;
        public int dislikeRating;
    }

    /// <summary>
    /// Both this record's romance value and the one passed in must reach loveThreshold; the record
    /// holds only one romance value for the pair.
    /// </summary>
    public bool HasRequitedLove(RelationshipRatings rr, int otherRomanceRating)
    {
        bool hasRequitedLove = false;

        if (rr.romanceRating >= loveThreshold && otherRomanceRating >= loveThreshold)
        {
            hasRequitedLove = true;
        }

        return (hasRequitedLove);
    }

    public bool IsFriend(RelationshipRatings rr)
    {
        bool isFriended = false;

        if (rr.likeRating >= friendThreshold)
        {
            isFriended = true;
        }

        return (isFriended);
    }

    public bool IsHated(RelationshipRatings rr)
    {
        bool isHated = false;

        if (rr.dislikeRating >= hateThreshold)
        {
            isHated = true;
        }

        return (isHated);
    }

    public void PrintRelationships()
    {
        for (int i = 0; i < relationshipRatings.Count; i++)
        {
            Debug.Log("fr " + relationshipRatings[i].marineSerialNumberFrom);
            Debug.Log("to " + relationshipRatings[i].marineSerialNumberTo);
            Debug.Log("ro " + relationshipRatings[i].romanceRating);
            Debug.Log("li " + relationshipRatings[i].likeRating);
            Debug.Log("di " + relationshipRatings[i].dislikeRating);
        }
    }

    public int GetRelationshipIndexBySerialNumbers(int marineSerialNumberFrom, int marineSerialNumberTo)
    {
        int relationshipIndex = -1;
        for (int i = 0; i < relationshipRatings.Count; ++i)
        {
            if ((relationshipRatings[i].marineSerialNumberFrom == marineSerialNumberFrom)
                && (relationshipRatings[i].marineSerialNumberTo == marineSerialNumberTo))
            {
                relationshipIndex = i;
                // Setting i to Count ends the loop at the first match, so a duplicated pair always
                // resolves to its earliest entry.
                i = relationshipRatings.Count;
            }
        }
        return relationshipIndex;
    }

    /// <summary>
    /// No range check here: callers must pass an index from the lookup, as -1 or a stale index
    /// throws ArgumentOutOfRangeException.
    /// </summary>
    public void ModRomanceIndex(int index, int romanceMod)
    {
        relationshipRatings[index].romanceRating += romanceMod;
    }

    public void ModLikeIndex(int index, int likeMod)
    {
        relationshipRatings[index].likeRating += likeMod;
    }

    public void ModDislikeIndex(int index, int dislikeMod)
    {
        relationshipRatings[index].dislikeRating += dislikeMod;
    }

    public int GetRomanceIndex(int index)
    {
        return relationshipRatings[index].romanceRating;
    }

    public int GetLikeIndex(int index)
    {
        return relationshipRatings[index].likeRating;
    }

    public int GetDislikeIndex(int index)
    {
        return relationshipRatings[index].dislikeRating;
    }
}
