/*
 * Immutable records for setting up a company: the input carries company details and licence
 * fields, some of them nullable, while the assessment reports whether the supplied company id
 * already exists and, for each company-owned table, its row count, rows without a company, and the
 * company ids found.
 */
using System;
using System.Collections.Generic;

namespace Fensatix.Schema;

public sealed record CompanyBootstrapInput(
    int Id,
    string CompanyName,
    string CompanyAffiliation,
    string CompanyAddress,
    string CompanyPhone,
    string CompanyLogo,
    string ReceiptFooter,
    string LicenceId,
    int? LicenceType,
    int? Validity,
    string InstallationId,
    string Licencee,
    string ContactPerson,
    string ContactPersonPhone,
    DateTime? InstallDate);

public sealed record CompanyOwnedTableAssessment(
    string Table,
    long Rows,
    long NullCompanyRows,
    IReadOnlyList<int> ExistingCompanyIds);

public sealed record CompanyBootstrapAssessment(
    string DatabaseName,
    bool SuppliedCompanyIdAlreadyExists,
    string ExistingCompanyName,
    IReadOnlyList<CompanyOwnedTableAssessment> Tables);
