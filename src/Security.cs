/*
 * Answers permission questions for the current user by reading key values from security profiles
 * held by the Application. The constructor finds or creates the user's profile for $SYSTEM and
 * $ALL and caches it in m_secProf. Most checks build a context string such as
 * SYS:ACC,SEC:GL,MOD:POST and pass it with a key to CheckEntry. CheckEntry resolves the key's
 * system through GetEntrySysName and reads the value from the cached profile, which is re-created
 * if it has become detached. A key counts as granted only when its value is exactly T. The VCS
 * checks instead use the profile of the named system, and Dispose releases the cached profile.
 */
using System;
using System.Text;
using RepPP;

namespace seltaLia
{
    /// <summary>
    /// Holds the Application and one cached profile for the current user; the Can..., Is...User and
    /// GetSectionCompatbility methods share that cache, while the two VCS checks look up their own
    /// profile on each call.
    /// </summary>
    public class Security : IDisposable
    {
        /// <summary>
        /// Source of the user name and of the SecurityProfiles collection used for every lookup and
        /// re-creation.
        /// </summary>
        private Application m_app;
        /// <summary>
        /// Profile for the current user under system $SYSTEM and scope $ALL; replaced in place when
        /// found detached, and set to null by Dispose, after which the methods that read it cannot
        /// be used.
        /// </summary>
        private SecurityProfile m_secProf;

        /// <summary>
        /// The indexer lookup comes first so an existing profile is reused; Create is called only
        /// when the indexer yields null, with the same user, $SYSTEM and $ALL arguments used again
        /// later when re-creating a detached profile.
        /// </summary>
        public Security(Application app)
        {
            m_app = app;

            m_secProf = m_app.SecurityProfiles[m_app.UserName, "$SYSTEM", "$ALL"];

            if (m_secProf == null)
            {
                m_secProf = m_app.SecurityProfiles.Create(m_app.UserName, "$SYSTEM", "$ALL");
            }
        }

        public Application Application { get { return m_app; } }

        #region IDisposable Members

        /// <summary>
        /// Disposes the profile only while it is still attached, then clears the field, so a second
        /// Dispose call does nothing; IsVCSControlled and IsVCSAdmin do not touch the field and
        /// still run afterwards.
        /// </summary>
        public void Dispose()
        {
            if (m_secProf != null)
            {
                if (!m_secProf.IsDetached)
                {
                    m_secProf.Dispose();
                }

                m_secProf = null;
            }
        }

        #endregion

        /// <summary>
        /// Maps a security key to the system name its value is stored under, using the entry table
        /// from SecurityEdit; keys that table does not know fall back to $SYSTEM. Every
        /// two-argument CheckEntry call and GetEntryVal route through here.
        /// </summary>
        protected string GetEntrySysName(string strEntryId)
        {
            string strEntrySys = string.Empty;
            
            SecurityEdit.EntryInfo entryInfo = SecurityEdit.GetEntry(strEntryId);
            
            if(entryInfo != null)
            {
                // exact security key name to be associated with the "system" specified
                // e.g. $REP_UPDATE_SECT is associated with 'SYS' not '$SECTION'
                strEntrySys = entryInfo.SystemId;
            }
            else
            {
                // otherwise use default system
                strEntrySys = "$SYSTEM";
            }

            return strEntrySys;
        }

        /// <summary>
        /// Returns the raw stored value of a key for a context, unlike CheckEntry, which reduces it
        /// to a bool; GetSectionCompatbility needs the raw text because it tells several values
        /// apart.
        /// </summary>
        protected string GetEntryVal(string strEntry, string strContext)
        {
            // sanity check that m_secProf is still attached and if
            // not refresh it
            if (m_secProf.IsDetached)
            {
                m_secProf = m_app.SecurityProfiles.Create(m_app.UserName, "$SYSTEM", "$ALL");
            }

            // The system name is resolved per key, so $REP_VERSION is read under whatever system
            // SecurityEdit assigns to that key, or under $SYSTEM.
            return m_secProf.GetValueForThisContext(GetEntrySysName(strEntry), strEntry, strContext);
        }

        // This version of the CheckEntry method is particularly useful when you already have
        // the correct system name for specific entry. 
        protected bool CheckEntry(string strEntry, string strEntrySys, string strContext, SecurityProfile secProfile)
        {
            // Core test shared by all checks; it works on whatever profile is passed, so the VCS
            // checks can use a profile other than m_secProf. Example: a stored T gives true, while
            // null, empty, F, t or Y all give false, since the comparison is exact and
            // case-sensitive.
            bool bRet;
            string strRetVal = secProfile.GetValueForThisContext(strEntrySys, strEntry, strContext);

            if (strRetVal == null || strRetVal == string.Empty)
            {
                bRet = false;
            }
            else
            {
                bRet = (strRetVal == "T") ? true : false;
            }

            return bRet;
        }

        // This version of the CheckEntry method evaluates a security key against the
        // current user's profile.
        protected bool CheckEntry(string strEntry, string strEntrySys, string strContext)
        {
            // sanity check that m_secProf is still attached and if
            // not refresh it
            if(m_secProf.IsDetached)
            {
                // A detached profile is replaced by a fresh Create for the same user, $SYSTEM and
                // $ALL, so checks keep working after a detach; GetEntryVal performs the same step.
                m_secProf = m_app.SecurityProfiles.Create(m_app.UserName, "$SYSTEM", "$ALL");
            }

            return CheckEntry(strEntry, strEntrySys, strContext, m_secProf);
        }

        /// <summary>
        /// Used by every Can... method: the key's system comes from GetEntrySysName, so callers
        /// pass only the key and the context.
        /// </summary>
        protected bool CheckEntry(string strEntry, string strContext)
        {
            return CheckEntry(strEntry, GetEntrySysName(strEntry), strContext);
        }

        // Methods to check for REPPP, PROTEC and UDA users

        public bool IsRepUser() { return CheckEntry("REP_USR", "SDSTUDIO2", ""); }
        /// <summary>
        /// The user-type checks name the system SDSTUDIO2 directly instead of resolving it, and use
        /// an empty context; each is true only when the key's value there is exactly T.
        /// </summary>
        public bool IsProtecUser() { return CheckEntry("PROT_USR", "SDSTUDIO2", ""); }
        public bool IsUDAUser() { return CheckEntry("UDA_USR", "SDSTUDIO2", ""); }

        /// <summary>
        /// Reads $VCS_CONTROLLED from the user's profile for the given system rather than from the
        /// cached $SYSTEM profile, so the answer can differ per system. A null or empty system name
        /// returns false without any lookup.
        /// </summary>
        public bool IsVCSControlled(string strSystem) 
        {
            bool bRet = false;

            if (!string.IsNullOrEmpty(strSystem))
            {
                SecurityProfile secProfile = m_app.SecurityProfiles.Find(m_app.UserName, strSystem, "$ALL");

                if (secProfile != null)
                {
                    // A profile returned by Find is used here without being disposed; only a
                    // profile this method creates itself is wrapped in using.
                    bRet = CheckEntry("$VCS_CONTROLLED", "$SYSTEM", "", secProfile);
                }
                else
                {
                    // When Find returns nothing, a temporary profile is created for this one check
                    // and disposed when the using block ends, so it never replaces m_secProf.
                    using (secProfile = m_app.SecurityProfiles.Create(m_app.UserName, strSystem, "$ALL"))
                    {
                        if (secProfile != null)
                        {
                            bRet = CheckEntry("$VCS_CONTROLLED", "$SYSTEM", "", secProfile);
                        }
                    }
                }
            }

            return bRet;
        }

        /// <summary>
        /// Same lookup pattern as IsVCSControlled, testing $VCS_ADMIN inside the profile of
        /// strSystem, with $SYSTEM passed directly as the key's system.
        /// </summary>
        public bool IsVCSAdmin(string strSystem) 
        {
            bool bRet = false;

            if (!string.IsNullOrEmpty(strSystem))
            {
                SecurityProfile secProfile = m_app.SecurityProfiles.Find(m_app.UserName, strSystem, "$ALL");

                if (secProfile != null)
                {
                    bRet = CheckEntry("$VCS_ADMIN", "$SYSTEM", "", secProfile);
                }
                else
                {
                    using (secProfile = m_app.SecurityProfiles.Create(m_app.UserName, strSystem, "$ALL"))
                    {
                        bRet = CheckEntry("$VCS_ADMIN", "$SYSTEM", "", secProfile);
                    }
                }
            }

            return bRet;
        }

        //-------------------------------------------------------------------------
        // Compatibility with older sections

        public CompatibilityLevelE GetSectionCompatbility(string strSysName, string strSection)
        {
            // Maps the $REP_VERSION value for a section to a compatibility level. Example: for
            // system ACC and section GL the context is SYS:ACC,SEC:GL, and a stored 1 yields
            // eVersion8WithWarning.
            CompatibilityLevelE compatibilityLevel;

            // construct context string for query
            StringBuilder sbContextStr = new StringBuilder("SYS:");
            sbContextStr.Append(strSysName);
            sbContextStr.Append(",SEC:");
            sbContextStr.Append(strSection);

            // get the value for the current section context for the designated security key
            string strRetVal = GetEntryVal("$REP_VERSION", sbContextStr.ToString());
            // Null, empty and 0 all mean eVersion8, so a section with no stored value is treated
            // the same as an explicit 0.
            if (string.IsNullOrEmpty(strRetVal) || strRetVal == "0")
            {
                // default context
                compatibilityLevel = CompatibilityLevelE.eVersion8;
            }
            else if (strRetVal == "1")
            {
                // version 8 with warnings
                compatibilityLevel = CompatibilityLevelE.eVersion8WithWarning;
            }
            else if (strRetVal == "2")
            {
                // version 7 compatibility
                compatibilityLevel = CompatibilityLevelE.eVersion7;
            }
            else
            {
                // Any other value, such as 3 or a letter, raises a plain Exception, so callers
                // must be ready for this method to throw rather than return a default.
                throw new Exception("Unkown section version compatibility: " + strRetVal);
            }

            return compatibilityLevel;
        }

        //-------------------------------------------------------------------------
        // System security check

        public bool CanAdminAll()
        {
            // construct context string for query
            StringBuilder sbContextStr = new StringBuilder("SYS:*");

            // SYS:* is the wildcard system context. CanAdminSys falls back to this global admin
            // grant, and through it so do every section and module admin check.
            return CheckEntry("$REP_ADMIN_GLB", sbContextStr.ToString());
        }

        public bool CanCreateSys()
        {
            // construct context string for query
            StringBuilder sbContextStr = new StringBuilder("SYS:*");

            // Uses the same wildcard context as CanAdminAll, so the right to create systems is
            // granted globally, not per system name.
            return CheckEntry("$REP_CREATE_SYS", sbContextStr.ToString());
        }

        public bool CanAdminSys(string strSysName)
        {
            bool bRet;

            // construct context string for query
            StringBuilder sbContextStr = new StringBuilder("SYS:");
            sbContextStr.Append(strSysName);

            // The comparison ignores case, so both $system and $SYSTEM need the global grant; no
            // $REP_ADMIN_SYS check is made for that name.
            if (string.Compare(strSysName, "$SYSTEM", true) == 0)
            {
                bRet = CanAdminAll();
            }
            else
            {

                // || stops after CanAdminAll when it is true, and only otherwise is the per-system
                // key read. Example: for ACC with no global grant but $REP_ADMIN_SYS set to T at
                // SYS:ACC, the result is true.
                bRet = CanAdminAll() || CheckEntry("$REP_ADMIN_SYS", sbContextStr.ToString());
            }

            return bRet;
        }

        public bool CanImportSys(string strSysName)
        {
            // construct context string for query
            StringBuilder sbContextStr = new StringBuilder("SYS:");
            sbContextStr.Append(strSysName);

            // Three contexts are tried in order and the first T wins: SYS:name, the bare system
            // name, then $DEFAULT. Because anything other than T counts as not granted, an F at
            // the specific context does not stop a T under $DEFAULT from granting access.
            return CheckEntry("$REP_IMPORT_SYS", sbContextStr.ToString()) ||
                   CheckEntry("$REP_IMPORT_SYS", strSysName) ||
                   CheckEntry("$REP_IMPORT_SYS", "$DEFAULT");
        }

        public bool CanExportSys(string strSysName)
        {
            // construct context string for query
            StringBuilder sbContextStr = new StringBuilder("SYS:");
            sbContextStr.Append(strSysName);

            // Same three-step fallback as CanImportSys, applied to the export key.
            return CheckEntry("$REP_EXPORT_SYS", sbContextStr.ToString()) ||
                   CheckEntry("$REP_EXPORT_SYS", strSysName) || // for compatibility
                   CheckEntry("$REP_EXPORT_SYS", "$DEFAULT");
        }

        public bool CanDeleteSys(string strSysName)
        {
            // construct context string for query
            StringBuilder sbContextStr = new StringBuilder("SYS:");
            sbContextStr.Append(strSysName);

            // Same three-step fallback again, so a T under $DEFAULT allows deleting any system
            // that has no T at a more specific context.
            return CheckEntry("$REP_DELETE_SYS", sbContextStr.ToString()) ||
                   CheckEntry("$REP_DELETE_SYS", strSysName) || // for compatibility
                   CheckEntry("$REP_DELETE_SYS", "$DEFAULT");
        }

        public bool CanUpdateSys(string strSysName)
        {
            // construct context string for query
            StringBuilder sbContextStr = new StringBuilder("SYS:");
            sbContextStr.Append(strSysName);

            // Update has no fallback contexts: only SYS:name is read, so a $DEFAULT value for this
            // key has no effect here.
            return CheckEntry("$REP_UPDATE_SYS", sbContextStr.ToString());
        }

        //-------------------------------------------------------------------------
        // Section security check

        public bool CanCreateSect(string strSysName)
        {
            // construct context string for query
            StringBuilder sbContextStr = new StringBuilder("SYS:");
            sbContextStr.Append(strSysName);

            // Creation is checked at system level, before the section exists, so the context is
            // only SYS:name.
            return CheckEntry("$REP_CREATE_SECT", sbContextStr.ToString());
        }
        
        public bool CanAdminSect(string strSysName, string strSection)
        {
            // construct context string for query
            StringBuilder sbContextStr = new StringBuilder("SYS:");
            sbContextStr.Append(strSysName);
            sbContextStr.Append(",SEC:");
            sbContextStr.Append(strSection);

            // The single | evaluates both operands, so the section key is read even when system
            // admin already grants access; the result matches ||. The admin checks for programs
            // and both module kinds build on this, so each admin level inherits the levels above
            // it.
            return CanAdminSys(strSysName) |
                   CheckEntry("$REP_ADMIN_SECT", sbContextStr.ToString());
        }

        public bool CanImportSect(string strSysName, string strSection)
        {
            // construct context string for query
            StringBuilder sbContextStr = new StringBuilder("SYS:");
            sbContextStr.Append(strSysName);
            sbContextStr.Append(",SEC:");
            sbContextStr.Append(strSection);

            // Section fallbacks use the bare section name, not the system name, so a grant stored
            // under GL applies to a section GL in every system.
            return CheckEntry("$REP_IMPORT_SECT", sbContextStr.ToString()) ||
                   CheckEntry("$REP_IMPORT_SECT", strSection) ||
                   CheckEntry("$REP_IMPORT_SECT", "$DEFAULT");
        }

        public bool CanExportSect(string strSysName, string strSection)
        {
            // construct context string for query
            StringBuilder sbContextStr = new StringBuilder("SYS:");
            sbContextStr.Append(strSysName);
            sbContextStr.Append(",SEC:");
            sbContextStr.Append(strSection);

            // Same fallback order as CanImportSect: full context, bare section name, then
            // $DEFAULT.
            return CheckEntry("$REP_EXPORT_SECT", sbContextStr.ToString()) ||
                   CheckEntry("$REP_EXPORT_SECT", strSection) || // for compatibility
                   CheckEntry("$REP_EXPORT_SECT", "$DEFAULT");
        }

        public bool CanDeleteSect(string strSysName, string strSection)
        {
            // construct context string for query
            StringBuilder sbContextStr = new StringBuilder("SYS:");
            sbContextStr.Append(strSysName);
            sbContextStr.Append(",SEC:");
            sbContextStr.Append(strSection);

            // Same fallback order again for section deletion.
            return CheckEntry("$REP_DELETE_SECT", sbContextStr.ToString()) ||
                   CheckEntry("$REP_DELETE_SECT", strSection) || // for compatibility
                   CheckEntry("$REP_DELETE_SECT", "$DEFAULT");
        }

        public bool CanUpdateSect(string strSysName, string strSection)
        {
            // construct context string for query
            StringBuilder sbContextStr = new StringBuilder("SYS:");
            sbContextStr.Append(strSysName);
            sbContextStr.Append(",SEC:");
            sbContextStr.Append(strSection);

            // As with the system update check, only the full SYS:name,SEC:name context is read.
            return CheckEntry("$REP_UPDATE_SECT", sbContextStr.ToString());
        }

        //-------------------------------------------------------------------------
        // Program security check

        public bool CanCreatePrg(string strSysName, string strSection)
        {
            // construct context string for query
            StringBuilder sbContextStr = new StringBuilder("SYS:");
            sbContextStr.Append(strSysName);
            sbContextStr.Append(",SEC:");
            sbContextStr.Append(strSection);

            // Program creation is checked at section level, before a program name exists.
            return CheckEntry("$REP_CREATE_PRG", sbContextStr.ToString());
        }

        public bool CanAdminPrg(string strSysName, string strSection, string strPrgName)
        {
            // construct context string for query
            StringBuilder sbContextStr = new StringBuilder("SYS:");
            sbContextStr.Append(strSysName);
            sbContextStr.Append(",SEC:");
            sbContextStr.Append(strSection);
            sbContextStr.Append(",MOD:");
            sbContextStr.Append(strPrgName);

            // Program admin is granted by global, system or section admin through CanAdminSect, or
            // by $REP_ADMIN_PRG at the full context. Example: CanAdminPrg for ACC, GL and POST
            // reads SYS:ACC,SEC:GL,MOD:POST for the program key.
            return CanAdminSect(strSysName, strSection) |
                   CheckEntry("$REP_ADMIN_PRG", sbContextStr.ToString());
        }

        public bool CanExportPrg(string strSysName, string strSection, string strPrgName)
        {
            // construct context string for query
            StringBuilder sbContextStr = new StringBuilder("SYS:");
            sbContextStr.Append(strSysName);
            sbContextStr.Append(",SEC:");
            sbContextStr.Append(strSection);
            sbContextStr.Append(",MOD:");
            sbContextStr.Append(strPrgName);

            // Program fallbacks use the bare program name and then $DEFAULT, with the same key
            // name as the first check.
            return CheckEntry("$REP_EXPORT_PRG", sbContextStr.ToString()) ||
                   CheckEntry("$REP_EXPORT_PRG", strPrgName) ||
                   CheckEntry("$REP_EXPORT_PRG", "$DEFAULT");
        }

        public bool CanImportPrg(string strSysName, string strSection, string strPrgName)
        {
            // construct context string for query
            StringBuilder sbContextStr = new StringBuilder("SYS:");
            sbContextStr.Append(strSysName);
            sbContextStr.Append(",SEC:");
            sbContextStr.Append(strSection);
            sbContextStr.Append(",MOD:");
            sbContextStr.Append(strPrgName);

            // Same fallback order as CanExportPrg, applied to the import key.
            return CheckEntry("$REP_IMPORT_PRG", sbContextStr.ToString()) ||
                   CheckEntry("$REP_IMPORT_PRG", strPrgName) ||
                   CheckEntry("$REP_IMPORT_PRG", "$DEFAULT");
        }
        
        public bool CanDeletePrg(string strSysName, string strSection, string strPrgName)
        {
            // construct context string for query
            StringBuilder sbContextStr = new StringBuilder("SYS:");
            sbContextStr.Append(strSysName);
            sbContextStr.Append(",SEC:");
            sbContextStr.Append(strSection);
            sbContextStr.Append(",MOD:");
            sbContextStr.Append(strPrgName);

            // Same fallback order again, applied to program deletion.
            return CheckEntry("$REP_DELETE_PRG", sbContextStr.ToString()) ||
                   CheckEntry("$REP_DELETE_PRG", strPrgName) ||
                   CheckEntry("$REP_DELETE_PRG", "$DEFAULT");
        }

        public bool CanUpdatePrg(string strSysName, string strSection, string strPrgName)
        {
            // construct context string for query
            StringBuilder sbContextStr = new StringBuilder("SYS:");
            sbContextStr.Append(strSysName);
            sbContextStr.Append(",SEC:");
            sbContextStr.Append(strSection);
            sbContextStr.Append(",MOD:");
            sbContextStr.Append(strPrgName);

            // No fallback; only the full program context counts.
            return CheckEntry("$REP_UPDATE_PRG", sbContextStr.ToString());
        }

        //-------------------------------------------------------------------------
        // Public module security check

        public bool CanCreatePubMod(string strSysName, string strSection)
        {
            // construct context string for query
            StringBuilder sbContextStr = new StringBuilder("SYS:");
            sbContextStr.Append(strSysName);
            sbContextStr.Append(",SEC:");
            sbContextStr.Append(strSection);

            // Public module creation is checked at section level.
            return CheckEntry("$REP_CREATE_PMOD", sbContextStr.ToString());
        }

        public bool CanAdminPubMod(string strSysName, string strSection, string strModName)
        {
            // construct context string for query
            StringBuilder sbContextStr = new StringBuilder("SYS:");
            sbContextStr.Append(strSysName);
            sbContextStr.Append(",SEC:");
            sbContextStr.Append(strSection);
            sbContextStr.Append(",MOD:");
            sbContextStr.Append(strModName);

            // Uses the same admin cascade as programs, so section, system or global admin also
            // grants public module admin.
            return CanAdminSect(strSysName, strSection) |
                   CheckEntry("$REP_ADMIN_PMOD", sbContextStr.ToString());
        }

        public bool CanExportPubMod(string strSysName, string strSection, string strModName)
        {
            // construct context string for query
            StringBuilder sbContextStr = new StringBuilder("SYS:");
            sbContextStr.Append(strSysName);
            sbContextStr.Append(",SEC:");
            sbContextStr.Append(strSection);
            sbContextStr.Append(",MOD:");
            sbContextStr.Append(strModName);

            // Only the first check uses the PMOD key; the bare module name and $DEFAULT fallbacks
            // read $REP_EXPORT_MOD, the same key the global module export check falls back to.
            return CheckEntry("$REP_EXPORT_PMOD", sbContextStr.ToString()) ||
                   CheckEntry("$REP_EXPORT_MOD", strModName) ||
                   CheckEntry("$REP_EXPORT_MOD", "$DEFAULT");
        }

        public bool CanImportPubMod(string strSysName, string strSection, string strModName)
        {
            // construct context string for query
            StringBuilder sbContextStr = new StringBuilder("SYS:");
            sbContextStr.Append(strSysName);
            sbContextStr.Append(",SEC:");
            sbContextStr.Append(strSection);
            sbContextStr.Append(",MOD:");
            sbContextStr.Append(strModName);

            // Same split: $REP_IMPORT_PMOD at the full context, then $REP_IMPORT_MOD for the bare
            // module name and $DEFAULT.
            return CheckEntry("$REP_IMPORT_PMOD", sbContextStr.ToString()) ||
                   CheckEntry("$REP_IMPORT_MOD", strModName) ||
                   CheckEntry("$REP_IMPORT_MOD", "$DEFAULT");
        }
        
        public bool CanDeletePubMod(string strSysName, string strSection, string strModName)
        {
            // construct context string for query
            StringBuilder sbContextStr = new StringBuilder("SYS:");
            sbContextStr.Append(strSysName);
            sbContextStr.Append(",SEC:");
            sbContextStr.Append(strSection);
            sbContextStr.Append(",MOD:");
            sbContextStr.Append(strModName);

            // Same split for deletion: the PMOD key at the full context, then $REP_DELETE_MOD for
            // the two fallbacks.
            return CheckEntry("$REP_DELETE_PMOD", sbContextStr.ToString()) ||
                   CheckEntry("$REP_DELETE_MOD", strModName) ||
                   CheckEntry("$REP_DELETE_MOD", "$DEFAULT");
        }

        public bool CanUpdatePubMod(string strSysName, string strSection, string strModName)
        {
            // construct context string for query
            StringBuilder sbContextStr = new StringBuilder("SYS:");
            sbContextStr.Append(strSysName);
            sbContextStr.Append(",SEC:");
            sbContextStr.Append(strSection);
            sbContextStr.Append(",MOD:");
            sbContextStr.Append(strModName);

            // No fallback; only the full module context counts.
            return CheckEntry("$REP_UPDATE_PMOD", sbContextStr.ToString());
        }

        //-------------------------------------------------------------------------
        // Global module security check

        public bool CanCreateGlbMod(string strSysName, string strSection)
        {
            // construct context string for query
            StringBuilder sbContextStr = new StringBuilder("SYS:");
            sbContextStr.Append(strSysName);
            sbContextStr.Append(",SEC:");
            sbContextStr.Append(strSection);

            // Global module creation is checked at section level, like public modules and
            // programs.
            return CheckEntry("$REP_CREATE_GMOD", sbContextStr.ToString());
        }

        public bool CanAdminGlbMod(string strSysName, string strSection, string strModName)
        {
            // construct context string for query
            StringBuilder sbContextStr = new StringBuilder("SYS:");
            sbContextStr.Append(strSysName);
            sbContextStr.Append(",SEC:");
            sbContextStr.Append(strSection);
            sbContextStr.Append(",MOD:");
            sbContextStr.Append(strModName);

            // Uses the same admin cascade through CanAdminSect as programs and public modules.
            return CanAdminSect(strSysName, strSection) |
                   CheckEntry("$REP_ADMIN_GMOD", sbContextStr.ToString());
        }

        public bool CanExportGlbMod(string strSysName, string strSection, string strModName)
        {
            // construct context string for query
            StringBuilder sbContextStr = new StringBuilder("SYS:");
            sbContextStr.Append(strSysName);
            sbContextStr.Append(",SEC:");
            sbContextStr.Append(strSection);
            sbContextStr.Append(",MOD:");
            sbContextStr.Append(strModName);

            // Falls back to the same $REP_EXPORT_MOD key as CanExportPubMod, so a grant under a
            // bare module name or $DEFAULT applies to public and global modules alike.
            return CheckEntry("$REP_EXPORT_GMOD", sbContextStr.ToString()) ||
                   CheckEntry("$REP_EXPORT_MOD", strModName) ||
                   CheckEntry("$REP_EXPORT_MOD", "$DEFAULT");
        }

        public bool CanImportGlbMod(string strSysName, string strSection, string strModName)
        {
            // construct context string for query
            StringBuilder sbContextStr = new StringBuilder("SYS:");
            sbContextStr.Append(strSysName);
            sbContextStr.Append(",SEC:");
            sbContextStr.Append(strSection);
            sbContextStr.Append(",MOD:");
            sbContextStr.Append(strModName);

            // Shares the $REP_IMPORT_MOD fallbacks with CanImportPubMod.
            return CheckEntry("$REP_IMPORT_GMOD", sbContextStr.ToString()) ||
                   CheckEntry("$REP_IMPORT_MOD", strModName) ||
                   CheckEntry("$REP_IMPORT_MOD", "$DEFAULT");
        }

        public bool CanDeleteGlbMod(string strSysName, string strSection, string strModName)
        {
            // construct context string for query
            StringBuilder sbContextStr = new StringBuilder("SYS:");
            sbContextStr.Append(strSysName);
            sbContextStr.Append(",SEC:");
            sbContextStr.Append(strSection);
            sbContextStr.Append(",MOD:");
            sbContextStr.Append(strModName);

            // Shares the $REP_DELETE_MOD fallbacks with CanDeletePubMod.
            return CheckEntry("$REP_DELETE_GMOD", sbContextStr.ToString()) ||
                   CheckEntry("$REP_DELETE_MOD", strModName) ||
                   CheckEntry("$REP_DELETE_MOD", "$DEFAULT");
        }
        
        public bool CanUpdateGlbMod(string strSysName, string strSection, string strModName)
        {
            // construct context string for query
            StringBuilder sbContextStr = new StringBuilder("SYS:");
            sbContextStr.Append(strSysName);
            sbContextStr.Append(",SEC:");
            sbContextStr.Append(strSection);
            sbContextStr.Append(",MOD:");
            sbContextStr.Append(strModName);

            // No fallback; only the full module context counts.
            return CheckEntry("$REP_UPDATE_GMOD", sbContextStr.ToString());
        }

        public bool CanRenameComponent(string strCompType)
        {
            // Inverted check: the key marks a block, so renaming is allowed only when neither the
            // given component type nor ALL has $REP_BLCK_RENAME set to T. Example: with T stored
            // under ALL every type returns false, and with no values stored every type returns
            // true.
            return !CheckEntry("$REP_BLCK_RENAME", strCompType) &&
                   !CheckEntry("$REP_BLCK_RENAME", "ALL");
        }
    }
}
