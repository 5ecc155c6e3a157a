/*
 * Registers command bars and their buttons with the shared ServiceManager.CommandBars service,
 * each block gated on feature keys checked through ServiceManager.Features.IsAvailable. Every key,
 * command and bar argument is a StringTable.MnEpzPOAV5 lookup by numeric index, and several
 * buttons pass an index that was used earlier when a bar was added. The four static methods keep
 * no state of their own and query both services at call time, so what gets registered depends on
 * which features are available when each method runs.
 */
using System;
using Devart.Shell;
using Devart.SytaTor;
using System.Runtime.CompilerServices;
using StringTable = LocalizedStrings2.StringTable;

namespace CommandBarSetup
{
    internal partial class CommandBarInitializer
    {
        /// <summary>
        /// Each of the four methods carries NoInlining, so the JIT keeps every one as its own call
        /// rather than folding it into the caller.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        static public void RegisterToolbarControls()
        {
            // When feature 4480 is unavailable nothing is registered; the same index is also the
            // second argument of all three buttons below.
            if (!ServiceManager.Features.IsAvailable(StringTable.MnEpzPOAV5(4480)))
                return;

            var commandBars = ServiceManager.CommandBars;

            // These three calls share the first two indexes (4508, 4480) and differ only in the
            // fourth index and the number: 4534 with 2120, 2752 with 710, 4546 with 2010.
            commandBars.AddBarControl(CommandBarControlType.Button, StringTable.MnEpzPOAV5(4508), StringTable.MnEpzPOAV5(4480), StringTable.MnEpzPOAV5(4534), 2120, null);

            commandBars.AddBarControl(CommandBarControlType.Button, StringTable.MnEpzPOAV5(4508), StringTable.MnEpzPOAV5(4480), StringTable.MnEpzPOAV5(2752), 710, null);

            commandBars.AddBarControl(CommandBarControlType.Button, StringTable.MnEpzPOAV5(4508), StringTable.MnEpzPOAV5(4480), StringTable.MnEpzPOAV5(4546), 2010, null);
        }


        [MethodImpl(MethodImplOptions.NoInlining)]
        static public void RegisterCommandBars()
        {
            var commandBars = ServiceManager.CommandBars;
            // Three context-menu bars are added unconditionally, each with Guid.Empty and null for
            // the two nullable arguments, and display names taken from localized resource
            // properties rather than the string table. Indexes 4568 and 4640 reappear below as the
            // fourth argument of buttons that are added after these bars.
            commandBars.AddCommandBar(CommandBarType.ContextMenu, StringTable.MnEpzPOAV5(4568), SqlCompleteSR.EditCodeCompletionBar_DisplayName, StringTable.MnEpzPOAV5(4616), 3040, true, null, null, Guid.Empty);
            commandBars.AddCommandBar(CommandBarType.ContextMenu, StringTable.MnEpzPOAV5(4640), StudioSR.MenuPopupRefactoringText, StringTable.MnEpzPOAV5(2752), 600, true, null, null, Guid.Empty);
            commandBars.AddCommandBar(CommandBarType.ContextMenu, StringTable.MnEpzPOAV5(4684), StudioSR.MenuPopupSettingsText, StringTable.MnEpzPOAV5(2752), 900, true, null, null, Guid.Empty);

            // Seven first indexes, 4722 through 4908, are paired with 4748 and placed under 4534
            // with numbers 510 to 570 in steps of 10.
            commandBars.AddBarControl(CommandBarControlType.Button, StringTable.MnEpzPOAV5(4722), StringTable.MnEpzPOAV5(4748), StringTable.MnEpzPOAV5(4534), 510, null);
            commandBars.AddBarControl(CommandBarControlType.Button, StringTable.MnEpzPOAV5(4774), StringTable.MnEpzPOAV5(4748), StringTable.MnEpzPOAV5(4534), 520, null);
            commandBars.AddBarControl(CommandBarControlType.Button, StringTable.MnEpzPOAV5(4804), StringTable.MnEpzPOAV5(4748), StringTable.MnEpzPOAV5(4534), 530, null);
            commandBars.AddBarControl(CommandBarControlType.Button, StringTable.MnEpzPOAV5(4826), StringTable.MnEpzPOAV5(4748), StringTable.MnEpzPOAV5(4534), 540, null);
            commandBars.AddBarControl(CommandBarControlType.Button, StringTable.MnEpzPOAV5(4854), StringTable.MnEpzPOAV5(4748), StringTable.MnEpzPOAV5(4534), 550, null);
            commandBars.AddBarControl(CommandBarControlType.Button, StringTable.MnEpzPOAV5(4872), StringTable.MnEpzPOAV5(4748), StringTable.MnEpzPOAV5(4534), 560, null);
            commandBars.AddBarControl(CommandBarControlType.Button, StringTable.MnEpzPOAV5(4908), StringTable.MnEpzPOAV5(4748), StringTable.MnEpzPOAV5(4534), 570, null);
            // The same seven repeat for the 4568 bar: the first four keep 510 to 540, 4854 and
            // 4872 take 1020 and 1030, and 4908 goes under 2752 at 510 instead.
            commandBars.AddBarControl(CommandBarControlType.Button, StringTable.MnEpzPOAV5(4722), StringTable.MnEpzPOAV5(4748), StringTable.MnEpzPOAV5(4568), 510, null);
            commandBars.AddBarControl(CommandBarControlType.Button, StringTable.MnEpzPOAV5(4774), StringTable.MnEpzPOAV5(4748), StringTable.MnEpzPOAV5(4568), 520, null);
            commandBars.AddBarControl(CommandBarControlType.Button, StringTable.MnEpzPOAV5(4804), StringTable.MnEpzPOAV5(4748), StringTable.MnEpzPOAV5(4568), 530, null);
            commandBars.AddBarControl(CommandBarControlType.Button, StringTable.MnEpzPOAV5(4826), StringTable.MnEpzPOAV5(4748), StringTable.MnEpzPOAV5(4568), 540, null);
            commandBars.AddBarControl(CommandBarControlType.Button, StringTable.MnEpzPOAV5(4854), StringTable.MnEpzPOAV5(4748), StringTable.MnEpzPOAV5(4568), 1020, null);
            commandBars.AddBarControl(CommandBarControlType.Button, StringTable.MnEpzPOAV5(4872), StringTable.MnEpzPOAV5(4748), StringTable.MnEpzPOAV5(4568), 1030, null);
            commandBars.AddBarControl(CommandBarControlType.Button, StringTable.MnEpzPOAV5(4908), StringTable.MnEpzPOAV5(4748), StringTable.MnEpzPOAV5(2752), 510, null);

            // Each optional block below checks its own feature index separately, so any
            // combination of them may run.
            if (ServiceManager.Features.IsAvailable(StringTable.MnEpzPOAV5(4960)))
            {
                commandBars.AddBarControl(CommandBarControlType.Button, StringTable.MnEpzPOAV5(4992), StringTable.MnEpzPOAV5(4748), StringTable.MnEpzPOAV5(2752), 410, null);
                commandBars.AddBarControl(CommandBarControlType.Button, StringTable.MnEpzPOAV5(5024), StringTable.MnEpzPOAV5(4748), StringTable.MnEpzPOAV5(2752), 430, null);
            }
            if (ServiceManager.Features.IsAvailable(StringTable.MnEpzPOAV5(466)))
            {
                // Unlike the other buttons in this method, this one passes 2732 as its second
                // index.
                commandBars.AddBarControl(CommandBarControlType.Button, StringTable.MnEpzPOAV5(1720), StringTable.MnEpzPOAV5(2732), StringTable.MnEpzPOAV5(2752), 5, null);
            }
            if (ServiceManager.Features.IsAvailable(StringTable.MnEpzPOAV5(5052)))
            {
                // Index 5080 picks the layout: when it is available only the 5116 button is added,
                // at 310; otherwise 5116 goes in at 800 along with three other buttons. The 5240
                // block below checks 5080 the same way.
                if (ServiceManager.Features.IsAvailable(StringTable.MnEpzPOAV5(5080)))
                {
                    commandBars.AddBarControl(CommandBarControlType.Button, StringTable.MnEpzPOAV5(5116), StringTable.MnEpzPOAV5(5052), StringTable.MnEpzPOAV5(5148), 310, null);
                }
                else
                {
                    // Index 5174 is registered twice, under the 4568 bar at 1010 and under 2752 at
                    // 10.
                    commandBars.AddBarControl(CommandBarControlType.Button, StringTable.MnEpzPOAV5(5174), StringTable.MnEpzPOAV5(4748), StringTable.MnEpzPOAV5(4568), 1010, null);
                    commandBars.AddBarControl(CommandBarControlType.Button, StringTable.MnEpzPOAV5(5174), StringTable.MnEpzPOAV5(4748), StringTable.MnEpzPOAV5(2752), 10, null);
                    commandBars.AddBarControl(CommandBarControlType.Button, StringTable.MnEpzPOAV5(5116), StringTable.MnEpzPOAV5(5052), StringTable.MnEpzPOAV5(5148), 800, null);
                    commandBars.AddBarControl(CommandBarControlType.Button, StringTable.MnEpzPOAV5(5204), StringTable.MnEpzPOAV5(5052), StringTable.MnEpzPOAV5(816), 1540, null);
                }
            }

            if (ServiceManager.Features.IsAvailable(StringTable.MnEpzPOAV5(5240)))
            {
                if (ServiceManager.Features.IsAvailable(StringTable.MnEpzPOAV5(5080)))
                {
                    // Both branches of this block return, so any registration appended after the
                    // outer if would be skipped whenever 5240 is available.
                    commandBars.AddBarControl(CommandBarControlType.Button, StringTable.MnEpzPOAV5(5240), StringTable.MnEpzPOAV5(4748), StringTable.MnEpzPOAV5(5148), 135, null);
                    return;
                }
                else
                {
                    // Without 5080, the 5240 button goes into two bars, 5272 at 320 and the 4640
                    // context menu at 10, in place of 5148 at 135.
                    commandBars.AddBarControl(CommandBarControlType.Button, StringTable.MnEpzPOAV5(5240), StringTable.MnEpzPOAV5(4748), StringTable.MnEpzPOAV5(5272), 320, null);
                    commandBars.AddBarControl(CommandBarControlType.Button, StringTable.MnEpzPOAV5(5240), StringTable.MnEpzPOAV5(4748), StringTable.MnEpzPOAV5(4640), 10, null);
                    return;
                }
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        static public void RegisterFeatureBarControls()
        {
            if (ServiceManager.Features.IsAvailable(StringTable.MnEpzPOAV5(5308)))
            {
                // The first and second indexes both equal the feature key 5308. It goes under 4370
                // and 5344 with the same number 585, and only the first of those starts a group.
                // Unlike the other methods, flags are passed explicitly here rather than null.
                ServiceManager.CommandBars.AddBarControl(CommandBarControlType.Button, StringTable.MnEpzPOAV5(5308), StringTable.MnEpzPOAV5(5308), StringTable.MnEpzPOAV5(4370), 585, CommandBarItemFlags.BeginGroup);
                ServiceManager.CommandBars.AddBarControl(CommandBarControlType.Button, StringTable.MnEpzPOAV5(5308), StringTable.MnEpzPOAV5(5308), StringTable.MnEpzPOAV5(5344), 585, CommandBarItemFlags.None);
                // A separate key, 5354, goes under 2752 at 985 and also begins a group.
                ServiceManager.CommandBars.AddBarControl(CommandBarControlType.Button, StringTable.MnEpzPOAV5(5354), StringTable.MnEpzPOAV5(5308), StringTable.MnEpzPOAV5(2752), 985, CommandBarItemFlags.BeginGroup);
            }
        }
        
        [MethodImpl(MethodImplOptions.NoInlining)]
        static public void RegisterContextMenuControls()
        {
            var commandBars = ServiceManager.CommandBars;
            // Gated on 5392; two keys, 5412 and 5508, are each added to both 5450 and 5482 with
            // the shared second index 896.
            if (ServiceManager.Features.IsAvailable(StringTable.MnEpzPOAV5(5392)))
            {
                commandBars.AddBarControl(CommandBarControlType.Button, StringTable.MnEpzPOAV5(5412), StringTable.MnEpzPOAV5(896), StringTable.MnEpzPOAV5(5450), 616, null);
                commandBars.AddBarControl(CommandBarControlType.Button, StringTable.MnEpzPOAV5(5412), StringTable.MnEpzPOAV5(896), StringTable.MnEpzPOAV5(5482), 516, null);
                // 5508 uses 716 in both bars, while 5412 uses 616 under 5450 and 516 under 5482.
                commandBars.AddBarControl(CommandBarControlType.Button, StringTable.MnEpzPOAV5(5508), StringTable.MnEpzPOAV5(896), StringTable.MnEpzPOAV5(5450), 716, null);
                commandBars.AddBarControl(CommandBarControlType.Button, StringTable.MnEpzPOAV5(5508), StringTable.MnEpzPOAV5(896), StringTable.MnEpzPOAV5(5482), 716, null);
            }
        }
    }
}
