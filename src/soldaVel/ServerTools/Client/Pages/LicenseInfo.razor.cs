/*
 * Renders the license data returned by LicenseHelper.GetT2MedLicenseInfo as a page titled
 * "Praxisstruktur", using a hand-written render tree. The data is fetched once in OnInitialized,
 * so the first render already has either the data or null; null shows only a not-found message.
 * Otherwise the page shows a red badge for a temporary license, then a collapsed overview that
 * lists billing groups, sites and doctors with their counts. Last comes an expanded structure view
 * that nests sites under each group and doctor roles under each site. The nesting is built by
 * looking up ids in the flat lists.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using soldaVel.ServerTools.Client.Helpers;
using soldaVel.ServerTools.Client.Models;

namespace soldaVel.ServerTools.Client.Pages
{
    [Route("/license/info")]
    public class LicenseInfo : ComponentBase
    {
        /// <summary>
        /// Stays null when the helper gives no result, and BuildRenderTree then stops after the
        /// not-found message.
        /// </summary>
        private T2medLicenseInfo? Info;

        /// <summary>
        /// The numbers passed to the builder are sequence numbers that the renderer's diff uses to
        /// match frames between renders. Each source position must keep its own fixed number, so a
        /// new frame needs a number not used elsewhere in this method.
        /// </summary>
        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            builder.AddMarkupContent(0, "<h3>Praxisstruktur</h3>");

            // Returning here means nothing below has to guard against a null Info; only the
            // heading and the message are rendered.
            if (Info == null)
            {
                builder.AddMarkupContent(87, "<p>Es konnte keine Lizenz gefunden oder geladen werden!</p>");
                return;
            }

            // The badge is added only for a temporary license; a null ValidUntil leaves the badge
            // with its label and no date.
            if (Info.TemporaryLicense)
            {
                builder.OpenElement(1, "span");
                builder.AddAttribute(2, "class", "badge bg-danger");
                builder.AddMarkupContent(3, "Vorläufige Lizenz bis: ");
                // Formats as two-digit day, two-digit month and four-digit year separated by dots.
                builder.AddContent(4, Info.ValidUntil?.ToString("dd.MM.yyyy"));
                builder.CloseElement();
            }

            // Overview
            builder.OpenElement(5, "details");
            builder.AddMarkupContent(6, "<summary><b>Übersicht</b></summary>");

            builder.OpenElement(7, "div");
            builder.AddAttribute(8, "class", "mb-2");
            builder.OpenElement(9, "h5");
            builder.AddContent(10, "KV Abrechungsgruppen (");
            builder.AddContent(11, Info.KvAbrechnungsgruppen.Count());
            builder.AddContent(12, ")");
            builder.CloseElement();
            // Only the group names appear here; which sites belong to which group is shown in the
            // structure view.
            foreach (KvAbrechungsgruppe group in Info.KvAbrechnungsgruppen)
            {
                builder.OpenElement(13, "div");
                builder.AddAttribute(14, "class", "border rounded ms-2 p-2 mt-1");
                builder.OpenElement(15, "h5");
                builder.AddContent(16, group.Name);
                builder.CloseElement();
                builder.CloseElement();
            }
            // Closes the div opened for the group heading, so the heading and all group boxes
            // share one mb-2 block.
            builder.CloseElement();

            builder.OpenElement(18, "div");
            builder.AddAttribute(19, "class", "mb-2");
            builder.OpenElement(20, "h5");
            builder.AddMarkupContent(21, "Betriebstätten (");
            builder.AddContent(22, Info.Bsnrs.Count());
            builder.AddContent(23, ")");
            builder.CloseElement();
            // The null-conditional accesses inside this loop let a null entry render as empty
            // badges instead of throwing.
            foreach (BsInfo bsInfo in Info.Bsnrs)
            {
                builder.OpenElement(24, "div");
                builder.AddAttribute(25, "class", "border rounded ms-2 p-2 mt-1");
                builder.OpenElement(26, "h5");
                builder.OpenElement(27, "span");
                builder.AddAttribute(28, "class", "badge bg-info me-2");
                builder.AddContent(29, bsInfo?.ShortName);
                builder.CloseElement();
                builder.AddContent(30, bsInfo?.Name);
                builder.AddContent(31, " ");
                builder.OpenElement(32, "span");
                builder.AddAttribute(33, "class", "badge bg-success ms-1");
                builder.AddContent(34, "BSNR: ");
                builder.AddContent(35, bsInfo?.Bsnr);
                builder.CloseElement();
                builder.CloseElement();
                builder.CloseElement();
            }
            builder.CloseElement();

            builder.OpenElement(37, "div");
            builder.AddAttribute(38, "class", "mb-2");
            builder.OpenElement(39, "h5");
            builder.AddMarkupContent(40, "Ärzte (");
            builder.AddContent(41, Info.DocInfos.Count());
            builder.AddContent(42, ")");
            builder.CloseElement();
            foreach (DocInfo docInfo in Info.DocInfos)
            {
                builder.OpenElement(43, "div");
                builder.AddAttribute(44, "class", "border rounded ms-2 p-2 mt-1");
                builder.OpenElement(45, "h5");
                builder.AddContent(46, docInfo.Name);
                builder.CloseElement();
                // Each role becomes its own h5 line holding a short-name badge and an LANR badge,
                // under the doctor's name.
                foreach (DocRole role in docInfo.Roles)
                {
                    builder.OpenElement(47, "h5");
                    builder.OpenElement(48, "span");
                    builder.AddAttribute(49, "class", "badge bg-warning");
                    builder.AddContent(50, role?.ShortName);
                    builder.CloseElement();
                    builder.OpenElement(52, "span");
                    builder.AddAttribute(53, "class", "badge bg-primary");
                    builder.AddContent(54, "LANR: ");
                    builder.AddContent(55, role?.Lanr);
                    builder.CloseElement();
                    builder.CloseElement();
                }
                builder.CloseElement();
            }
            builder.CloseElement();
            // The first close ends the doctors block and the second ends the overview details
            // element.
            builder.CloseElement();

            // Structure view
            builder.OpenElement(56, "details");
            // A valueless open attribute makes this details element expanded on first display.
            builder.AddAttribute(57, "open");
            builder.AddMarkupContent(58, "<summary><b>Strukturansicht</b></summary>");
            foreach (KvAbrechungsgruppe group in Info.KvAbrechnungsgruppen)
            {
                builder.OpenElement(59, "div");
                builder.AddAttribute(60, "class", "border rounded ms-2 p-2");
                builder.OpenElement(61, "h5");
                builder.AddContent(62, group.Name);
                builder.CloseElement();
                // Each assigned id is resolved against Bsnrs by Id. FirstOrDefault yields null for
                // an id with no site, and the badges below then render empty through the
                // null-conditional accesses.
                foreach (int bsId in group.AssignedBsIds)
                {
                    BsInfo? bsInfo = Info.Bsnrs.FirstOrDefault(b => b.Id == bsId);

                    builder.OpenElement(63, "div");
                    builder.AddAttribute(64, "class", "border rounded ms-2 p-2 mt-1");
                    builder.OpenElement(65, "h5");
                    builder.OpenElement(66, "span");
                    builder.AddAttribute(67, "class", "badge bg-info me-2");
                    builder.AddContent(68, bsInfo?.ShortName);
                    builder.CloseElement();
                    builder.AddContent(69, bsInfo?.Name);
                    builder.AddContent(70, " ");
                    builder.OpenElement(71, "span");
                    builder.AddAttribute(72, "class", "badge bg-success ms-1");
                    builder.AddContent(73, "BSNR: ");
                    builder.AddContent(74, bsInfo?.Bsnr);
                    builder.CloseElement();
                    builder.CloseElement();

                    // Each doctor assignment of the site is resolved in two steps: first the
                    // doctor by T2id in DocInfos, then the role by DocRoleId among that doctor's
                    // own roles.
                    foreach (BsDocAssignment assignment in bsInfo?.AssignedDocs!)
                    {
                        // For an assignment with T2id 7 and DocRoleId 3, the doctor whose T2id is
                        // 7 is found, then that doctor's role with Id 3 supplies the short name
                        // and LANR badges.
                        DocInfo? docInfo = Info.DocInfos.FirstOrDefault(d => d.T2id == assignment.T2id);
                        DocRole? role = docInfo!.Roles.FirstOrDefault(r => r.Id == assignment.DocRoleId);

                        builder.OpenElement(75, "div");
                        builder.AddAttribute(76, "class", "border rounded ms-2 p-2 mt-1");
                        builder.OpenElement(77, "h5");
                        builder.OpenElement(78, "span");
                        builder.AddAttribute(79, "class", "badge bg-warning me-2");
                        builder.AddContent(80, role?.ShortName);
                        builder.CloseElement();
                        builder.AddContent(81, docInfo?.Name);
                        builder.AddContent(82, " ");
                        builder.OpenElement(83, "span");
                        builder.AddAttribute(84, "class", "badge bg-primary ms-1");
                        builder.AddContent(85, "LANR: ");
                        builder.AddContent(86, role?.Lanr);
                        builder.CloseElement();
                        builder.CloseElement();
                        builder.CloseElement();
                    }
                    builder.CloseElement();
                }
                builder.CloseElement();
            }
            builder.CloseElement();
        }

        /// <summary>
        /// Runs synchronously before the first render, so no loading state is needed.
        /// </summary>
        protected override void OnInitialized()
        {
            Info = LicenseHelper.GetT2MedLicenseInfo();
        }
    }
}
