/*
 * Turns saved campaign scores into star ratings by comparing each level's score against per-level
 * thresholds kept in PlayerPrefs, then sums those ratings per world and across the aztec, forest
 * and dragon worlds. Every lookup builds its key from the world name that SaveGame.GetWorldName
 * returns for a scene, then "_level_", the level number and a suffix, so the reads here and the
 * literal keys written in SetStarRanges must be spelled the same way. SetStarRanges seeds the
 * thresholds, level codes and klondike3 flags for levels 1 to 16 of each world. Until it has run,
 * GetStarLimit falls back to built-in defaults and GetLevelGenCode returns "000000".
 */
using UnityEngine;

public class StarManager
{
    /// <summary>
    /// Public, static and writable, so any code can change these values. FOREST_REQUIRED_STARS has
    /// no initializer and so starts at zero.
    /// </summary>
    public static int FOREST_REQUIRED_STARS;
    public static int DRAGON_REQUIRED_STARS = 24;
    public static int AZTEC_REQUIRED_STARS = 48;

    /// <summary>
    /// Maps a level's saved score to 0 to 3 stars. A negative score gives 0. Otherwise the
    /// thresholds are checked from the highest tier down, so the score is rated by the best tier it
    /// reaches, and any non-negative score earns at least 1. Example after SetStarRanges: forest
    /// level 1 has limits 6000 and 20000, so a score of 7500 fails the 3-star test, passes the
    /// 2-star test and returns 2, while a score of 0 returns 1.
    /// </summary>
    public static int GetLevelStarnum(string scene_name, int level)
    {
        int levelScore = SaveGame.GetCampaignLevelScore(SaveGame.GetWorldName(scene_name), level);
        if (levelScore < 0) return 0;
        // Tier 3 must be tested before tier 2. A score that meets both limits would otherwise stop
        // at the tier 2 check and be capped at 2 stars.
        if (levelScore >= GetStarLimit(scene_name, level, 3)) return 3;
        if (levelScore >= GetStarLimit(scene_name, level, 2)) return 2;
        return 1;
    }

    /// <summary>
    /// True only when the stored klondike3 value for this world and level is positive. A missing
    /// key reads as 0 and so gives false, and SetStarRanges resets every one of these flags to 0.
    /// </summary>
    public static bool isLevelKlondike3(string scene_name, int level)
    {
        // Logs the exact key on every call, which lets it be matched against the literal keys
        // written in SetStarRanges.
        Debug.Log("Request: " + SaveGame.GetWorldName(scene_name) + "_level_" + level + "_klondike3");
        return PlayerPrefs.GetInt(SaveGame.GetWorldName(scene_name) + "_level_" + level + "_klondike3", 0) > 0;
    }

    /// <summary>
    /// Sums stars over levels 1 to 16. The loop counts i from 0 to 15 and passes i + 1 because
    /// level numbers in the keys start at 1. Each level gives 0 to 3 stars, so the result ranges
    /// from 0 to 48.
    /// </summary>
    public static int GetWorldStarnum(string scene_name)
    {
        int stars = 0;
        for (int i = 0; i < 16; i++)
        {
            stars += GetLevelStarnum(scene_name, i + 1);
        }
        return stars;
    }

    /// <summary>
    /// Totals the three worlds by passing literal world names as scene names, and each one still
    /// goes through SaveGame.GetWorldName when keys are built. With 0 to 48 stars per world the
    /// total ranges from 0 to 144, and it is logged on every call.
    /// </summary>
    public static int GetAllStarnum()
    {
        int all_stars = 0;
        all_stars += StarManager.GetWorldStarnum("aztec");
        all_stars += StarManager.GetWorldStarnum("forest");
        all_stars += StarManager.GetWorldStarnum("dragon");
        Debug.Log("Your current star num: " + all_stars);
        return all_stars;
    }

    /// <summary>
    /// Returns the minimum score for tier starid. Tier 1 and below need no score, so they return 0
    /// without reading PlayerPrefs, and a starid of 0 also logs an error first. For higher tiers
    /// the stored value is read, with -1 as the marker for a missing key.
    /// </summary>
    public static int GetStarLimit(string scene_name, int level, int starid)
    {
        if (starid == 0) Debug.LogError("BAD STAR REQUEST!");
        if (starid <= 1) return 0;

        string world_name = SaveGame.GetWorldName(scene_name);
        int star_limit = PlayerPrefs.GetInt(world_name + "_level_" + level + "_star_limit" + starid, -1);

        // A missing key logs a warning and falls back to 1000 for tier 2 and 3000 for tier 3. For
        // example, before SetStarRanges has run, a score of 1500 rates 2 stars because it is at
        // least 1000 but below 3000. A tier above 3 with no stored value gets the -1 marker back
        // unchanged.
        if(star_limit < 0)
        {
            Debug.LogWarning("Warning, no limit, we use default! ID: " + world_name + "_level_" + level + "_star_limit" + starid);
            if (starid == 2) return 1000; //DEFAULT 2
            if (starid == 3) return 3000; //DEFAULT 3
        }

        return star_limit;
    }

    /// <summary>
    /// Returns the code string stored for a world's level, or "000000" when none has been saved.
    /// SetStarRanges writes the codes for levels 1 to 16 of each world.
    /// </summary>
    public static string GetLevelGenCode(string scene_name, int level)
    {
        string world_name = SaveGame.GetWorldName(scene_name);
        string l_code = PlayerPrefs.GetString(world_name + "_level_" + level + "_code", "000000");
        return l_code;
    }

    /// <summary>
    /// Writes the tier 2 and tier 3 limits, the level code and the klondike3 flag for levels 1 to
    /// 16 of aztec, dragon and forest, then saves. Every call overwrites the existing values, so it
    /// also resets all 48 klondike3 flags to 0 and replaces any limits stored elsewhere. The keys
    /// are literal strings here but are built in the getters from SaveGame.GetWorldName, so both
    /// spellings must agree or the getters fall back to their defaults.
    /// </summary>
    public static void SetStarRanges()
    {
        // Shared limits for every level except forest level 1: a score of 20000 earns 2 stars and
        // 80000 earns 3 stars.
        int def_star_2 = 20000;
        int def_star_3 = 80000;
        // Each level gets four writes in the same order: the tier 2 limit, the tier 3 limit, the
        // code string, and the klondike3 flag cleared to 0. The key suffixes must match what
        // GetStarLimit, GetLevelGenCode and isLevelKlondike3 build.
        PlayerPrefs.SetInt("aztec_level_1_star_limit2", def_star_2);
        PlayerPrefs.SetInt("aztec_level_1_star_limit3", def_star_3);
        PlayerPrefs.SetString("aztec_level_1_code", "c78fdk");
        PlayerPrefs.SetInt("aztec_level_1_klondike3", 0);

        PlayerPrefs.SetInt("aztec_level_2_star_limit2", def_star_2);
        PlayerPrefs.SetInt("aztec_level_2_star_limit3", def_star_3);
        PlayerPrefs.SetString("aztec_level_2_code", "qyqcx3");
        PlayerPrefs.SetInt("aztec_level_2_klondike3", 0);

        PlayerPrefs.SetInt("aztec_level_3_star_limit2", def_star_2);
        PlayerPrefs.SetInt("aztec_level_3_star_limit3", def_star_3);
        PlayerPrefs.SetString("aztec_level_3_code", "j1k6hj");
        PlayerPrefs.SetInt("aztec_level_3_klondike3", 0);

        PlayerPrefs.SetInt("aztec_level_4_star_limit2", def_star_2);
        PlayerPrefs.SetInt("aztec_level_4_star_limit3", def_star_3);
        PlayerPrefs.SetString("aztec_level_4_code", "d6w48d");
        PlayerPrefs.SetInt("aztec_level_4_klondike3", 0);

        PlayerPrefs.SetInt("aztec_level_5_star_limit2", def_star_2);
        PlayerPrefs.SetInt("aztec_level_5_star_limit3", def_star_3);
        PlayerPrefs.SetString("aztec_level_5_code", "gyjng4");
        PlayerPrefs.SetInt("aztec_level_5_klondike3", 0);

        PlayerPrefs.SetInt("aztec_level_6_star_limit2", def_star_2);
        PlayerPrefs.SetInt("aztec_level_6_star_limit3", def_star_3);
        PlayerPrefs.SetString("aztec_level_6_code", "lky0pd");
        PlayerPrefs.SetInt("aztec_level_6_klondike3", 0);

        PlayerPrefs.SetInt("aztec_level_7_star_limit2", def_star_2);
        PlayerPrefs.SetInt("aztec_level_7_star_limit3", def_star_3);
        PlayerPrefs.SetString("aztec_level_7_code", "hq3854");
        PlayerPrefs.SetInt("aztec_level_7_klondike3", 0);
        
        PlayerPrefs.SetInt("aztec_level_8_star_limit2", def_star_2);
        PlayerPrefs.SetInt("aztec_level_8_star_limit3", def_star_3);
        PlayerPrefs.SetString("aztec_level_8_code", "hzks80");
        PlayerPrefs.SetInt("aztec_level_8_klondike3", 0);
        
        PlayerPrefs.SetInt("aztec_level_9_star_limit2", def_star_2);
        PlayerPrefs.SetInt("aztec_level_9_star_limit3", def_star_3);
        PlayerPrefs.SetString("aztec_level_9_code", "bpftfp");
        PlayerPrefs.SetInt("aztec_level_9_klondike3", 0);
        
        PlayerPrefs.SetInt("aztec_level_10_star_limit2", def_star_2);
        PlayerPrefs.SetInt("aztec_level_10_star_limit3", def_star_3);
        PlayerPrefs.SetString("aztec_level_10_code", "z94p37");
        PlayerPrefs.SetInt("aztec_level_10_klondike3", 0);
        
        PlayerPrefs.SetInt("aztec_level_11_star_limit2", def_star_2);
        PlayerPrefs.SetInt("aztec_level_11_star_limit3", def_star_3);
        PlayerPrefs.SetString("aztec_level_11_code", "x661mr");
        PlayerPrefs.SetInt("aztec_level_11_klondike3", 0);
        
        PlayerPrefs.SetInt("aztec_level_12_star_limit2", def_star_2);
        PlayerPrefs.SetInt("aztec_level_12_star_limit3", def_star_3);
        PlayerPrefs.SetString("aztec_level_12_code", "str1zg");
        PlayerPrefs.SetInt("aztec_level_12_klondike3", 0);
        
        PlayerPrefs.SetInt("aztec_level_13_star_limit2", def_star_2);
        PlayerPrefs.SetInt("aztec_level_13_star_limit3", def_star_3);
        PlayerPrefs.SetString("aztec_level_13_code", "v7tbcn");
        PlayerPrefs.SetInt("aztec_level_13_klondike3", 0);
        
        PlayerPrefs.SetInt("aztec_level_14_star_limit2", def_star_2);
        PlayerPrefs.SetInt("aztec_level_14_star_limit3", def_star_3);
        PlayerPrefs.SetString("aztec_level_14_code", "1z3pqr");
        PlayerPrefs.SetInt("aztec_level_14_klondike3", 0);

        PlayerPrefs.SetInt("aztec_level_15_star_limit2", def_star_2);
        PlayerPrefs.SetInt("aztec_level_15_star_limit3", def_star_3);
        PlayerPrefs.SetString("aztec_level_15_code", "2msvqx");
        PlayerPrefs.SetInt("aztec_level_15_klondike3", 0);
        
        PlayerPrefs.SetInt("aztec_level_16_star_limit2", def_star_2);
        PlayerPrefs.SetInt("aztec_level_16_star_limit3", def_star_3);
        PlayerPrefs.SetString("aztec_level_16_code", "y5vmqs");
        PlayerPrefs.SetInt("aztec_level_16_klondike3", 0);

        // Dragon levels use the same shared limits as the aztec levels.
        PlayerPrefs.SetInt("dragon_level_1_star_limit2", def_star_2);
        PlayerPrefs.SetInt("dragon_level_1_star_limit3", def_star_3);
        PlayerPrefs.SetString("dragon_level_1_code", "4g8stn");
        PlayerPrefs.SetInt("dragon_level_1_klondike3", 0);
        
        PlayerPrefs.SetInt("dragon_level_2_star_limit2", def_star_2);
        PlayerPrefs.SetInt("dragon_level_2_star_limit3", def_star_3);
        PlayerPrefs.SetString("dragon_level_2_code", "99hjr7");
        PlayerPrefs.SetInt("dragon_level_2_klondike3", 0);
        
        PlayerPrefs.SetInt("dragon_level_3_star_limit2", def_star_2);
        PlayerPrefs.SetInt("dragon_level_3_star_limit3", def_star_3);
        PlayerPrefs.SetString("dragon_level_3_code", "6knv24");
        PlayerPrefs.SetInt("dragon_level_3_klondike3", 0);
        
        PlayerPrefs.SetInt("dragon_level_4_star_limit2", def_star_2);
        PlayerPrefs.SetInt("dragon_level_4_star_limit3", def_star_3);
        PlayerPrefs.SetString("dragon_level_4_code", "xpvss3");
        PlayerPrefs.SetInt("dragon_level_4_klondike3", 0);
        
        PlayerPrefs.SetInt("dragon_level_5_star_limit2", def_star_2);
        PlayerPrefs.SetInt("dragon_level_5_star_limit3", def_star_3);
        PlayerPrefs.SetString("dragon_level_5_code", "hp1w9c");
        PlayerPrefs.SetInt("dragon_level_5_klondike3", 0);
        
        PlayerPrefs.SetInt("dragon_level_6_star_limit2", def_star_2);
        PlayerPrefs.SetInt("dragon_level_6_star_limit3", def_star_3);
        PlayerPrefs.SetString("dragon_level_6_code", "9j75ys");
        PlayerPrefs.SetInt("dragon_level_6_klondike3", 0);
        
        PlayerPrefs.SetInt("dragon_level_7_star_limit2", def_star_2);
        PlayerPrefs.SetInt("dragon_level_7_star_limit3", def_star_3);
        PlayerPrefs.SetString("dragon_level_7_code", "3c2w8t");
        PlayerPrefs.SetInt("dragon_level_7_klondike3", 0);
        
        PlayerPrefs.SetInt("dragon_level_8_star_limit2", def_star_2);
        PlayerPrefs.SetInt("dragon_level_8_star_limit3", def_star_3);
        PlayerPrefs.SetString("dragon_level_8_code", "c7g6bh");
        PlayerPrefs.SetInt("dragon_level_8_klondike3", 0);
        
        PlayerPrefs.SetInt("dragon_level_9_star_limit2", def_star_2);
        PlayerPrefs.SetInt("dragon_level_9_star_limit3", def_star_3);
        PlayerPrefs.SetString("dragon_level_9_code", "6qrmk9");
        PlayerPrefs.SetInt("dragon_level_9_klondike3", 0);
        
        PlayerPrefs.SetInt("dragon_level_10_star_limit2", def_star_2);
        PlayerPrefs.SetInt("dragon_level_10_star_limit3", def_star_3);
        PlayerPrefs.SetString("dragon_level_10_code", "jj8hnh");
        PlayerPrefs.SetInt("dragon_level_10_klondike3", 0);
        
        PlayerPrefs.SetInt("dragon_level_11_star_limit2", def_star_2);
        PlayerPrefs.SetInt("dragon_level_11_star_limit3", def_star_3);
        PlayerPrefs.SetString("dragon_level_11_code", "709cyh");
        PlayerPrefs.SetInt("dragon_level_11_klondike3", 0);
        
        PlayerPrefs.SetInt("dragon_level_12_star_limit2", def_star_2);
        PlayerPrefs.SetInt("dragon_level_12_star_limit3", def_star_3);
        PlayerPrefs.SetString("dragon_level_12_code", "0qxgjb");
        PlayerPrefs.SetInt("dragon_level_12_klondike3", 0);
        
        PlayerPrefs.SetInt("dragon_level_13_star_limit2", def_star_2);
        PlayerPrefs.SetInt("dragon_level_13_star_limit3", def_star_3);
        PlayerPrefs.SetString("dragon_level_13_code", "vvzs06");
        PlayerPrefs.SetInt("dragon_level_13_klondike3", 0);
        
        PlayerPrefs.SetInt("dragon_level_14_star_limit2", def_star_2);
        PlayerPrefs.SetInt("dragon_level_14_star_limit3", def_star_3);
        PlayerPrefs.SetString("dragon_level_14_code", "pbm5j2");
        PlayerPrefs.SetInt("dragon_level_14_klondike3", 0);

        PlayerPrefs.SetInt("dragon_level_15_star_limit2", def_star_2);
        PlayerPrefs.SetInt("dragon_level_15_star_limit3", def_star_3);
        PlayerPrefs.SetString("dragon_level_15_code", "4nn5bc");
        PlayerPrefs.SetInt("dragon_level_15_klondike3", 0);
        
        PlayerPrefs.SetInt("dragon_level_16_star_limit2", def_star_2);
        PlayerPrefs.SetInt("dragon_level_16_star_limit3", def_star_3);
        PlayerPrefs.SetString("dragon_level_16_code", "vljw83");
        PlayerPrefs.SetInt("dragon_level_16_klondike3", 0);

        // Forest level 1 is the only level with its own limits: 6000 for 2 stars and 20000 for 3.
        // A score of 20000 therefore earns 3 stars here but only 2 stars on any other level.
        PlayerPrefs.SetInt("forest_level_1_star_limit2", 6000);
        PlayerPrefs.SetInt("forest_level_1_star_limit3", 20000);
        PlayerPrefs.SetString("forest_level_1_code", "ph3n20");
        PlayerPrefs.SetInt("forest_level_1_klondike3", 0);
        
        // From forest level 2 onward the shared limits apply again.
        PlayerPrefs.SetInt("forest_level_2_star_limit2", def_star_2);
        PlayerPrefs.SetInt("forest_level_2_star_limit3", def_star_3);
        PlayerPrefs.SetString("forest_level_2_code", "r10f03");
        PlayerPrefs.SetInt("forest_level_2_klondike3", 0);
        
        PlayerPrefs.SetInt("forest_level_3_star_limit2", def_star_2);
        PlayerPrefs.SetInt("forest_level_3_star_limit3", def_star_3);
        PlayerPrefs.SetString("forest_level_3_code", "byfgz5");
        PlayerPrefs.SetInt("forest_level_3_klondike3", 0);
        
        PlayerPrefs.SetInt("forest_level_4_star_limit2", def_star_2);
        PlayerPrefs.SetInt("forest_level_4_star_limit3", def_star_3);
        PlayerPrefs.SetString("forest_level_4_code", "t5z6hg");
        PlayerPrefs.SetInt("forest_level_4_klondike3", 0);
        
        PlayerPrefs.SetInt("forest_level_5_star_limit2", def_star_2);
        PlayerPrefs.SetInt("forest_level_5_star_limit3", def_star_3);
        PlayerPrefs.SetString("forest_level_5_code", "4mb0gc");
        PlayerPrefs.SetInt("forest_level_5_klondike3", 0);
        
        PlayerPrefs.SetInt("forest_level_6_star_limit2", def_star_2);
        PlayerPrefs.SetInt("forest_level_6_star_limit3", def_star_3);
        PlayerPrefs.SetString("forest_level_6_code", "wg936b");
        PlayerPrefs.SetInt("forest_level_6_klondike3", 0);
        
        PlayerPrefs.SetInt("forest_level_7_star_limit2", def_star_2);
        PlayerPrefs.SetInt("forest_level_7_star_limit3", def_star_3);
        PlayerPrefs.SetString("forest_level_7_code", "p6lf76");
        PlayerPrefs.SetInt("forest_level_7_klondike3", 0);
        
        PlayerPrefs.SetInt("forest_level_8_star_limit2", def_star_2);
        PlayerPrefs.SetInt("forest_level_8_star_limit3", def_star_3);
        PlayerPrefs.SetString("forest_level_8_code", "k577sb");
        PlayerPrefs.SetInt("forest_level_8_klondike3", 0);
        
        PlayerPrefs.SetInt("forest_level_9_star_limit2", def_star_2);
        PlayerPrefs.SetInt("forest_level_9_star_limit3", def_star_3);
        PlayerPrefs.SetString("forest_level_9_code", "xbrjpt");
        PlayerPrefs.SetInt("forest_level_9_klondike3", 0);
        
        PlayerPrefs.SetInt("forest_level_10_star_limit2", def_star_2);
        PlayerPrefs.SetInt("forest_level_10_star_limit3", def_star_3);
        PlayerPrefs.SetString("forest_level_10_code", "69wb82");
        PlayerPrefs.SetInt("forest_level_10_klondike3", 0);
        
        PlayerPrefs.SetInt("forest_level_11_star_limit2", def_star_2);
        PlayerPrefs.SetInt("forest_level_11_star_limit3", def_star_3);
        PlayerPrefs.SetString("forest_level_11_code", "h0bp9w");
        PlayerPrefs.SetInt("forest_level_11_klondike3", 0);
        
        PlayerPrefs.SetInt("forest_level_12_star_limit2", def_star_2);
        PlayerPrefs.SetInt("forest_level_12_star_limit3", def_star_3);
        PlayerPrefs.SetString("forest_level_12_code", "j87vyp");
        PlayerPrefs.SetInt("forest_level_12_klondike3", 0);
        
        PlayerPrefs.SetInt("forest_level_13_star_limit2", def_star_2);
        PlayerPrefs.SetInt("forest_level_13_star_limit3", def_star_3);
        PlayerPrefs.SetString("forest_level_13_code", "5wmg0n");
        PlayerPrefs.SetInt("forest_level_13_klondike3", 0);
        
        PlayerPrefs.SetInt("forest_level_14_star_limit2", def_star_2);
        PlayerPrefs.SetInt("forest_level_14_star_limit3", def_star_3);
        PlayerPrefs.SetString("forest_level_14_code", "wqs3xp");
        PlayerPrefs.SetInt("forest_level_14_klondike3", 0);

        PlayerPrefs.SetInt("forest_level_15_star_limit2", def_star_2);
        PlayerPrefs.SetInt("forest_level_15_star_limit3", def_star_3);
        PlayerPrefs.SetString("forest_level_15_code", "jn2gz4");
        PlayerPrefs.SetInt("forest_level_15_klondike3", 0);
        
        PlayerPrefs.SetInt("forest_level_16_star_limit2", def_star_2);
        PlayerPrefs.SetInt("forest_level_16_star_limit3", def_star_3);
        PlayerPrefs.SetString("forest_level_16_code", "gnr251");
        PlayerPrefs.SetInt("forest_level_16_klondike3", 0);

        // PlayerPrefs.Save writes all the values set above to persistent storage at once, instead
        // of waiting for Unity to save them when the application quits.
        PlayerPrefs.Save();
    }
}
