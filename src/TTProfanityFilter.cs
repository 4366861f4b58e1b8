using UnityEngine;
using System;
using System.Collections.Generic;
using System.IO;
using ArabicSupport;

public class TTProfanityFilter : MonoBehaviour {
    /// <summary>
    /// Profane words come back masked. Other words are only reshaped by ArabicFixer, and only when
    /// they are Arabic.
    /// </summary>
    public static string GetCensoredWord(string word) {
        if (TTProfanityFilter.IsWordProfane(word)) {
            word = TTProfanityFilter.CensorWord(word);        
        } else {
			bool isArabic = UIUtils.IsStringArabic(word);
            if(isArabic) {
                Logger.Info("Arabic word found " + word, "cyan");
                word = ArabicFixer.Fix(word);
                Logger.Info("Arabic word fixed " + word, "cyan");
            }
        }
        return word;
    }

    /// <summary>
    /// Keeps the first character and puts one asterisk in place of each remaining one. Example:
    /// "horse" becomes "h****". The word must have at least one character.
    /// </summary>
    static string CensorWord(string original) {
		Char[] wordArray = original.ToCharArray();
		string censoredWord = wordArray[0].ToString();
        
        for (int i = 1; i < wordArray.Length; i++) {
            censoredWord += "*";
        }
        
        return censoredWord;
    }

    /// <summary>
    /// The list is rebuilt from disk on every call. Matching ignores case because entries are
    /// lowercased when read back.
    /// </summary>
    public static bool IsWordProfane(string word) {
        bool isProfane = false;
        
        List<string> profanityList = GetLocalListOfProfaneWords();
        
        if (profanityList.Contains(word.ToLower())) {
            isProfane = true;
        }
        
		return isProfane;
    }

    /// <summary>
    /// Adds a word to the local dictionary that censors profanity.  
    /// </summary>
    /// <returns>The word that was censored, with whatever formatting.</returns>
    /// <param name="word">Word to censor.</param>
    public static string AddWordToProfaneDictionary(string word) {
        //update local list
        List<string> profanityList = GetLocalListOfProfaneWords();
        
        // The word is stored in the case it was given; GetLocalListOfProfaneWords lowercases it on
        // the next read.
        if(!profanityList.Contains(word)) {
            profanityList.Add(word);
        }
        
        //save the local list
        string filePath = Path.Combine(Application.persistentDataPath, "eyeswideshut");  //calling any of the fancy .net ways for no reason always throws exceptions  
        FileInfo saveFile = new FileInfo(filePath);
        
        //clear the file first/delete and re-create
        if (saveFile.Exists) {
            // The file is rewritten in full from the merged list, one word per line.
            saveFile.Delete();
        } 
                 
        TextWriter tw = new StreamWriter(filePath);
        
        foreach (var profaneWord in profanityList) {
            tw.WriteLine(profaneWord);
        }
        
        tw.Close();
        tw.Dispose();//clean up after you're done writing. 
        
        return TTProfanityFilter.CensorWord(word);
    }

    public static void RemoveWordFromProfaneDictionary(string word) {
        //update local list
        List<string> profanityList = GetLocalListOfProfaneWords();
        
        // Only the lowercase form is removed, matching how entries are loaded.
        if(profanityList.Contains(word.ToLower())) {
            profanityList.Remove(word.ToLower());
        }
            
        //save the local list
        string filePath = Path.Combine(Application.persistentDataPath, "eyeswideshut");  

        FileInfo saveFile = new FileInfo(filePath);
        
        //clear the file first/delete and re-create
        if (saveFile.Exists) {
            saveFile.Delete();
        } 
                 
        TextWriter tw = new StreamWriter(filePath);
        
        foreach (var profaneWord in profanityList) {
            tw.WriteLine(profaneWord);
        }
        
        tw.Close();
        tw.Dispose();//clean up after you're done writing. 
    }

    /// <summary>
    /// Gets all the profanity we've learned.
    /// It's temporary to prevent users from re-typing words that it hasn't learned yet.
    /// </summary>
    /// <returns>The local list of profane words.</returns>
    static List<string> GetLocalListOfProfaneWords() {
        List<string> profanityList = new List<string>();
        
        // This entry is added on every read, so removing it from the file has no lasting effect.
        profanityList.Add("fucker");
        
        string filePath = Path.Combine(Application.persistentDataPath, "eyeswideshut");  

        FileInfo savedList = new FileInfo(filePath);
        if (savedList.Exists) {      
            using (StreamReader sr = savedList.OpenText()) {
                string profaneWord;
                
                while ((profaneWord = sr.ReadLine()) != null) {
                    // Blank lines are skipped.
                    if (!profanityList.Contains(profaneWord) && profaneWord.Length > 0) {
                        profanityList.Add(profaneWord.ToLower());
                    }
                }  
            } 
        }
        
        return profanityList;
    }
}
