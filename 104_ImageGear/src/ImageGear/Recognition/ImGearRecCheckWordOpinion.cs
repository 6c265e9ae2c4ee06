using System;

namespace ImageGear.Recognition
{
    /// <summary>
    /// CheckWord opinion.
    /// </summary>
    public enum ImGearRecCheckWordOpinion
    {
        /// <summary>Flags word as unknown.
        /// The confidence factors in a valid or invalid word demonstrate the likelihood  
        /// that the word is definitely a correct word.</summary>
        IMPOSSIBLE = 0,

        /// <summary>The confidence factors in a valid or invalid word demonstrate the likelihood  
        /// that the word is definitely a proper spelling of a dictionary word.</summary>        
        UNLIKELY = 1,

        /// <summary>Allows the software to make its own choice. </summary>
        UNRESOLVED = 2,

        /// <summary>The confidence factors in a valid or invalid word demonstrate the likelihood  
        /// that the word is definitely an incorrect word and is incorrectly spelled.</summary>        
        POSSIBLE = 3,
      
        /// <summary>Specifies that the ocr engine will make every effort to match the unrecognized word with the characters in the training dictionary.</summary>
        SURE = 4
	}
}
